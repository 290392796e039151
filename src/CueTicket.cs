/*
 * Store item for a cue: it adds a material, a preview picture, a numeric id and an equipped flag
 * to the base ticket.
 */
using UnityEngine;

public class CueTicket : Ticket {

    protected Material m_material;

    protected Texture2D m_texture;
    
    protected int m_cueId;
    
    protected bool m_equipped;

    public CueTicket(string id, float price, string name, string description, Material material, Texture2D texture)
        : base(id, price, name, description) {
        
        m_material = material;

        m_texture = texture;

        // A new cue always starts unequipped; only the Equipped setter changes this.
        m_equipped = false;

        // The id is the UTF-16 code of the id string's last character, so an id ending in 'A'
        // gives 65; an empty id throws IndexOutOfRangeException.
        m_cueId = (int)id[id.Length - 1];
    }

    public Material Material {
        get {
            return m_material;
        }
        set {
            m_material = value;
        }
    }

    public Texture2D Texture {
        get {
            return m_texture;
        }
        set {
            m_texture = value;
        }
    }

    public int CueId {
        get {
            return m_cueId;
        }
        set {
            m_cueId = value;
        }
    }

    public bool Equipped {
        get {
            return m_equipped;
        }
        set {
            m_equipped = value;
        }
    }
}
