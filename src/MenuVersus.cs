/*
 * Shows a versus screen for about three seconds before loading the game scene: each fighter's
 * picture and name, the shared entry fee under each side, the prize, and the player's coin total.
 * Start reads the pictures from the Store's selected characters and reads fee and prize from the
 * current Match, once. OnGUI redraws everything each frame in the coordinate space the Surface
 * matrix sets up. Update counts time and then asks MenuCommon to load "Game".
 */
using UnityEngine;

public class MenuVersus : MonoBehaviour {

    public GUISkin m_skin;

    public Texture2D m_backgroundTexture;
    public Texture2D m_coinsContainerTexture;
    public Texture2D m_versusFrameTexture;
    public Texture2D m_versusABGTexture;
    public Texture2D m_versusBBGTexture;
    
    public Texture2D m_versusABorderTexture;
    public Texture2D m_versusBBorderTexture;
    
    Texture2D m_characterATexture;
    Texture2D m_characterBTexture;

    /// <summary>
    /// For the coin label and the frame positions, x and y are fractions of the surface size, and y
    /// is measured upward from the bottom; width and height are in plain units, and the offset
    /// fields are plain units added to a frame's corner.
    /// </summary>
    public Rect m_coins2Area;

    /// <summary>
    /// Unlike the other positions, its y is used without inversion, so it is measured from the top.
    /// </summary>
    public Rect m_coinsContainerPosition;
    public Vector3 m_versusAFramePosition;
    public Rect m_versusANameOffset;
    public Vector3 m_versusBFramePosition;
    public Rect m_versusBNameOffset;
    public Vector3 m_versusABGOffset;
    public Vector3 m_versusBBGOffset;

    public Vector3 m_versusABorderOffset;
    public Vector3 m_versusBBorderOffset;

    public Vector3 m_versusACharacterOffset;
    public Vector3 m_versusBCharacterOffset;

    public Rect m_feePosition;
    public Rect m_feeAPosition;
    public Rect m_feeBPosition;
    
    float m_fee;
    float m_prize;
    float m_timer;

    /// <summary>
    /// Values cached here are read only once, so later changes to Store pictures, fee or prize do
    /// not show on this screen.
    /// </summary>
    void Start () {

        m_characterATexture = Store.GetInstance().CharacterA.Texture;
        m_characterBTexture = Store.GetInstance().CharacterB.Texture;

        m_fee = Match.GetInstance().Fee;
        m_prize = Match.GetInstance().Prize;

        m_timer = 0;
    }

    void Update () {

        // Forced back to 1 because a timeScale of 0 left from an earlier scene would keep the
        // scaled deltaTime below from advancing the timer.
        Time.timeScale = 1f;

        m_timer += Time.deltaTime;

        // Once past 3 seconds, the load is requested on this frame and on every later frame until
        // the scene changes.
        if(m_timer > 3)
        {
            MenuCommon.GetInstance().LoadScene("Game");
        }
    }

    void OnGUI() {
        
        // All rectangles below are in the space set by this matrix, with Size as its full extent.
        GUI.matrix = Surface.GetInstance().Matrix;
        Vector3 size = Surface.GetInstance().Size;
        
        GUI.skin = m_skin;

        GUI.DrawTexture(new Rect(0, 0, size.x, size.y), m_backgroundTexture);

        GUI.DrawTexture(new Rect(size.x * m_coinsContainerPosition.x, size.y * m_coinsContainerPosition.y, m_coinsContainerPosition.width, m_coinsContainerPosition.height), m_coinsContainerTexture);

        // The skin's label style is shared, so each font size and alignment set here stays in
        // effect for later labels and frames until it is set again.
        GUI.skin.label.fontSize = 26;
        GUI.skin.label.alignment = TextAnchor.MiddleRight;
        GUI.skin.label.normal.textColor = Color.white;
        // Example: with size.y 480 and m_coins2Area.y 0.9, the label's top sits at 480 * 0.1 = 48.
        GUI.Label(new Rect(size.x * m_coins2Area.x, size.y * (1 - m_coins2Area.y), m_coins2Area.width, m_coins2Area.height), "Total: " + Store.GetInstance().Coins);

        GUI.DrawTexture(new Rect(size.x * m_versusAFramePosition.x, size.y * (1-m_versusAFramePosition.y), m_versusFrameTexture.width, m_versusFrameTexture.height), m_versusFrameTexture);
        GUI.DrawTexture(new Rect(size.x * m_versusAFramePosition.x + m_versusABGOffset.x, size.y * (1 - m_versusAFramePosition.y) + m_versusABGOffset.y, m_versusABGTexture.width, m_versusABGTexture.height), m_versusABGTexture);
        // Centres the character in the frame using integer halves of the texture widths, e.g. a
        // 256-wide frame and a 100-wide character give 128 - 50 = 78 past the frame's left edge.
        float x = size.x * m_versusAFramePosition.x + m_versusFrameTexture.width / 2 - m_characterATexture.width / 2;
        // The character's bottom is aligned with the frame's bottom, then shifted by the character
        // offset's y.
        GUI.DrawTexture(new Rect(x,size.y *(1-m_versusAFramePosition.y) + m_versusFrameTexture.height - m_characterATexture.height + m_versusACharacterOffset.y, m_characterATexture.width, m_characterATexture.height), m_characterATexture);
        // The border is drawn after the character, so it lies over it.
        GUI.DrawTexture(new Rect(size.x * m_versusAFramePosition.x + m_versusABorderOffset.x, size.y * (1 - m_versusAFramePosition.y) + m_versusABorderOffset.y, m_versusABorderTexture.width, m_versusABorderTexture.height), m_versusABorderTexture);

        GUI.skin.label.fontSize = 18;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        // The name is read from Match each frame, while the picture was taken from Store in Start.
        GUI.Label(new Rect(size.x * m_versusAFramePosition.x + m_versusANameOffset.x, size.y * (1-m_versusAFramePosition.y) + m_versusANameOffset.y, m_versusANameOffset.width, m_versusANameOffset.height), Match.GetInstance().CharacterA.Name);


        // Side B repeats side A's steps with its own frame position, background, character, border
        // and name offset.
        GUI.DrawTexture(new Rect(size.x * m_versusBFramePosition.x, size.y * (1 - m_versusBFramePosition.y), m_versusFrameTexture.width, m_versusFrameTexture.height), m_versusFrameTexture);
        GUI.DrawTexture(new Rect(size.x * m_versusBFramePosition.x + m_versusBBGOffset.x, size.y * (1 - m_versusBFramePosition.y) + m_versusBBGOffset.y, m_versusBBGTexture.width, m_versusBBGTexture.height), m_versusBBGTexture);
        x = size.x * m_versusBFramePosition.x + m_versusFrameTexture.width / 2 - m_characterBTexture.width / 2;
        GUI.DrawTexture(new Rect(x, size.y * (1 - m_versusBFramePosition.y) + m_versusFrameTexture.height - m_characterBTexture.height + m_versusBCharacterOffset.y, m_characterBTexture.width, m_characterBTexture.height), m_characterBTexture);
        GUI.DrawTexture(new Rect(size.x * m_versusBFramePosition.x + m_versusBBorderOffset.x, size.y * (1 - m_versusBFramePosition.y) + m_versusBBorderOffset.y, m_versusBBorderTexture.width, m_versusBBorderTexture.height), m_versusBBorderTexture);

        GUI.skin.label.fontSize = 18;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(new Rect(size.x * m_versusBFramePosition.x + m_versusBNameOffset.x, size.y * (1 - m_versusBFramePosition.y) + m_versusBNameOffset.y, m_versusBNameOffset.width, m_versusBNameOffset.height), Match.GetInstance().CharacterB.Name);
        
        GUI.skin.label.fontSize = 32;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        // The prize is drawn at m_feePosition, and the single fee value is then drawn once for
        // each side.
        GUI.Label(new Rect(size.x * m_feePosition.x, size.y * (1 - m_feePosition.y), m_feePosition.width, m_feePosition.height), m_prize.ToString());
        
        GUI.Label(new Rect(size.x * m_feeAPosition.x, size.y * (1 - m_feeAPosition.y), m_feeAPosition.width, m_feeAPosition.height), m_fee.ToString());
        GUI.Label(new Rect(size.x * m_feeBPosition.x, size.y * (1 - m_feeBPosition.y), m_feeBPosition.width, m_feeBPosition.height), m_fee.ToString());
    }
}
