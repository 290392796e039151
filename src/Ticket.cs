/*
 * Base store item with an id, price, display name, description and bought flag, all of which can
 * be read and written; subclasses add their own assets.
 */
using UnityEngine;

public class Ticket {

    protected float m_price;

    protected string m_id;
    protected string m_description;
    protected string m_name;
    
    /// <summary>
    /// False after every constructor; only the Bought setter changes it.
    /// </summary>
    protected bool m_bought;

    public Ticket(string id, float price) {
        m_id = id;
        m_price = price;
        // Set to null explicitly, matching what the field would hold by default.
        m_description = null;
        m_name = null;
    }

    /// <summary>
    /// The description is left at its default of null, so callers must allow for a missing
    /// description.
    /// </summary>
    public Ticket(string id, float price, string name) {
        m_id = id;
        m_price = price;
        m_name = name;
    }

    /// <summary>
    /// Used by every subclass shown, so name and description may still be null when callers pass
    /// null.
    /// </summary>
    public Ticket(string id, float price, string name, string description) {
        m_id = id;
        m_price = price;
        m_description = description;
        m_name = name;
    }

    public float Price {
        get {
            return m_price;
        }
        set {
            m_price = value;
        }
    }

    public string Id {
        get {
            return m_id;
        }
        set {
            m_id = value;
        }
    }

    public string Description {
        get {
            return m_description;
        }
        set {
            m_description = value;
        }
    }

    public string Name {
        get {
            return m_name;
        }
        set {
            m_name = value;
        }
    }

    public bool Bought {
        get {
            return m_bought;
        }
        set {
            m_bought = value;
        }
    }
}
