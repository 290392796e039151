using UnityEngine;

/// <summary>
/// Player experience and level, with experience persisted through PlayerPrefs.
/// </summary>
public class User
{
    private static User s_instance;

    private uint m_experience;
    private uint m_level;
    private string m_name;
    private uint m_experienceGained;

    /// <summary>
    /// Initializes a new instance of the <see cref="User"/> class.
    /// </summary>
    public User ()
    {
        m_name = string.Empty;
        // Rebuilds the level from stored experience, then clears the gained amount so loading is
        // not reported as a gain.
        GainExperience ((uint)PlayerPrefs.GetInt ("experience", 0));
        m_experienceGained = 0;
    }

    #region SINGLETON

    /// <summary>
    /// Instance this instance.
    /// </summary>
    public static void Instance ()
    {
        if (s_instance == null) {
            s_instance = new User ();
        }
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>The instance.</returns>
    public static User GetInstance ()
    {	
        if (s_instance == null) {
            s_instance = new User ();
        }
        return s_instance;
    }

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Gets the experience.
    /// </summary>
    /// <value>The experience.</value>
    public uint Experience {
        get {
            return m_experience;
        }
    }

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    /// <value>The level.</value>
    public uint Level {
        get {
            return m_level;
        }
        set {
            m_level = value;
        }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name {
        get {
            return m_name;
        }
        set {
            m_name = value;
        }
    }

    /// <summary>
    /// Gets the experience gained.
    /// </summary>
    /// <value>The experience gained.</value>
    public uint ExperienceGained {
        get { 
            return m_experienceGained;
        }
    }

    #endregion

    #region GENERAL METHODS
    /// <summary>
    /// Shoulds the level up.
    /// </summary>
    /// <returns><c>true</c>, if level up was shoulded, <c>false</c> otherwise.</returns>
    bool ShouldLevelUp ()
    {
        // Each level needs 2000 more experience; level 0 reaches level 1 at 2000.
        uint exceedingExperience = (m_level + 1) * 2000;
        if (m_experience >= exceedingExperience) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Levels up.
    /// </summary>
    void LevelUp ()
    {
        // Loops so one large gain can raise several levels; example: 4500 from level 0 ends at
        // level 2.
        while ((m_level + 1) * 2000 <= m_experience) {
            m_level++;
        }
    }

    /// <summary>
    /// Gains the experience.
    /// </summary>
    /// <param name="experience">Experience.</param>
    public bool GainExperience (uint experience)
    {
        bool levelUp = false;

        m_experience += experience;
        m_experienceGained = experience;

        // Cast to int because PlayerPrefs stores signed ints.
        PlayerPrefs.SetInt ("experience", (int)m_experience);

        if (ShouldLevelUp ()) {
            LevelUp ();
            levelUp = true;
        }

        return levelUp;
    }

    /// <summary>
    /// Returns the level bar status [0, 1].
    /// </summary>
    /// <returns>The proportion.</returns>
    public float ExperienceProportion ()
    {
        float currentExp = m_level * 2000;
        // Example: 4500 at level 2 gives 500 over 4000, so the bar reads 0.25.
        float extraExp = m_experience - currentExp;
        return extraExp / 2000;
    }
    #endregion
}
