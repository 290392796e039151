/*
 * Shows the two match characters' portraits and names and dims the side that is not playing. At
 * start it reads the match's two character tickets. In each list it activates only the portrait
 * whose object name is "Character " plus the ticket id and keeps that portrait. It blanks a name
 * when its ticket, or the whole match, is missing. CharacterATurn and CharacterBTurn then tint the
 * kept portraits and their backgrounds, so they rely on Start having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharactersHUD : MonoBehaviour {
	public List<GUITexture> m_leftPortraits = new List<GUITexture>();
	public List<GUITexture> m_rightPortraits = new List<GUITexture>();
	public GUITexture m_characterABG;
	public GUITexture m_characterBBG;
	public GUIText m_characterAName;
	public GUIText m_characterBName;
	
	private GUITexture m_characterA;
	private GUITexture m_characterB;
	
	private GameObject m_lastPlayerTurn;
	
	void Start () {
		if (Match.GetInstance() != null) {
			CharacterTicket lhs = Match.GetInstance().CharacterA;
			CharacterTicket rhs = Match.GetInstance().CharacterB;
			
			if (lhs != null) {
				// For example, id 3 gives the key "Character 3". If no portrait matches,
				// m_characterA stays null and the turn tinting skips it.
				string lKey = "Character " + lhs.CharacterId;
				
				for (int i = 0; i < m_leftPortraits.Count; ++i) {
					if (m_leftPortraits[i].name != lKey) {
						m_leftPortraits[i].gameObject.SetActive(false);
					} else {
						m_leftPortraits[i].gameObject.SetActive(true);
						m_characterA = m_leftPortraits[i];
					}
				}
				
				m_characterAName.text = lhs.Name;
			
			} else {
				m_characterAName.text = string.Empty;
			}
			
			if (rhs != null) {
				string rKey = "Character " + rhs.CharacterId;
				
				for (int i = 0; i < m_rightPortraits.Count; ++i) {
					if (m_rightPortraits[i].name != rKey) {
						m_rightPortraits[i].gameObject.SetActive(false);
					} else {
						m_rightPortraits[i].gameObject.SetActive(true);
						m_characterB = m_rightPortraits[i];
					}
				}
				
				m_characterBName.text = rhs.Name;
			} else {
				m_characterBName.text = string.Empty;
			}
			
		} else {
			m_characterAName.text = string.Empty;
			m_characterBName.text = string.Empty;
		}
	}
	
	void Update () {
	}
	
	public void CharacterATurn() {
		if (m_characterA != null) {
			// Grey 0.5 marks the side whose turn it is and 0.149 darkens the waiting side, both at
			// half alpha.
			m_characterA.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			m_characterABG.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}
		
		if (m_characterB != null) {
			m_characterB.color = new Color(0.149f, 0.149f, 0.149f, 0.5f);
			m_characterBBG.color = new Color(0.149f, 0.149f, 0.149f, 0.5f);
		}
	}
	
	public void CharacterBTurn() {
		if (m_characterB != null) {
			m_characterB.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			m_characterBBG.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}
		
		if (m_characterA != null) {
			m_characterA.color = new Color(0.149f, 0.149f, 0.149f, 0.5f);
			m_characterABG.color = new Color(0.149f, 0.149f, 0.149f, 0.5f);
		}
	}
}
