/*
 * Keeps a history of loaded scene names so menus can go back. It starts with the scene active when
 * the history is created, skips consecutive duplicates, and LoadPrevScene pops one entry per call.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuCommon {

	private static MenuCommon s_instance = null;
	private List<string> m_history;
	public MenuCommon()
	{
		m_history = new List<string>();
		m_history.Add(Application.loadedLevelName);
	}

	public static void Instance()
	{
		if(s_instance == null)
			s_instance = new MenuCommon();
		
	}
	public static MenuCommon GetInstance( )
	{
		if(s_instance == null)
			s_instance = new MenuCommon();

		return s_instance;
		
	}

	public void LoadScene(string scene)
	{
		Application.LoadLevel(scene);
		AddHistory(scene);
	}

	public void LoadSceneAdditive(string scene)
	{
		Application.LoadLevelAdditive(scene);
		AddHistory(scene);
	}

	public void LoadPrevScene( )
	{
		// With one entry or fewer there is nothing to go back to.
		if( m_history.Count <= 1 )
			return;

		// For example, with the history [Main, Store], this loads Main and leaves [Main].
		Application.LoadLevel(m_history[m_history.Count - 2]);

		m_history.RemoveAt(m_history.Count-1);
	}

	public void AddHistory(string scene)
	{
		if(m_history.Count > 0)
		{
			// A repeated load of the current scene is not recorded twice.
			if(scene != m_history[m_history.Count-1])
				m_history.Add (scene);
		}
		else
		{
			m_history.Add(scene);
		}
	}

}
