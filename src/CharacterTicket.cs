/*
 * Store item for a playable character: it adds a picture and a numeric character id to the base
 * ticket's id, price, name and description.
 */
using UnityEngine;

public class CharacterTicket : Ticket {

    protected Texture2D m_texture;
    protected int m_characterId;

    public CharacterTicket(string ticketId, int characterId, float price, string name, string description, Texture2D texture)
        : base(ticketId, price, name, description) {

        m_texture = texture;
        m_characterId = characterId;
    }

    /// <summary>
    /// Settable, unlike CharacterId, which only the constructor assigns.
    /// </summary>
    public Texture2D Texture {
        get {
            return m_texture;
        }
        set {
            m_texture = value;
        }
    }

    public int CharacterId {
        get {
            return m_characterId;
        }
    }
}
