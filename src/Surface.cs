/*
 * Builds a scale matrix that maps a design resolution onto the current screen. The first Instance
 * call fixes the size, and GetInstance defaults to 960 by 640.
 */
using UnityEngine;

public class Surface
{
	private static Surface s_instance = null;

	private Matrix4x4 m_matrix;
	private Vector3 m_size;
	private Vector3 m_scale;

	public Surface (Vector3 size)
	{
		TransformMatrix (size);
	}

	public static void Instance (Vector3 size)
	{
		if (s_instance == null) {
			s_instance = new Surface (size);
		}
	}

	public static Surface GetInstance ()
	{
		if (s_instance == null) {
			s_instance = new Surface (new Vector3 (960, 640, 0));
		}
		return s_instance;
	}

	public Matrix4x4 Matrix {
		get {
			return m_matrix;
		}
	}

	public Vector3 Size {
		get {
			return m_size;
		}
	}

	public Vector3 Scale {
		get {
			return m_scale;
		}
	}

	public virtual Matrix4x4 TransformMatrix (Vector3 size)
	{
		m_size = size;
		// Screen size divided by design size; for example, a 1920 by 1280 screen over 960 by 640
		// gives (2, 2, 1).
		m_scale = new Vector3 (Screen.width / size.x, Screen.height / size.y, 1);
		m_matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0, Vector3.up), m_scale);
		return m_matrix;
	}
}
