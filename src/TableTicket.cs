/*
 * Store item for a table: it adds a picture and a prize amount to the base ticket and also
 * implements IConsumableTicket.
 */
using UnityEngine;

public class TableTicket : Ticket, IConsumableTicket {

    protected Texture2D m_texture;
    protected float m_prize;

    public TableTicket(string id, float price, string name, string description, Texture2D texture, float prize)
        : base(id, price, name, description) {

        m_texture = texture;
        // The prize is held as given and can be changed later through Prize.
        m_prize = prize;
    }

    public Texture2D Texture {
        get {
            return m_texture;
        }
        set {
            m_texture = value;
        }
    }

    public float Prize {
        get {
            return m_prize;
        }
        set {
            m_prize = value;
        }
    }
}
