/*
 * Keeps the shop catalogue, the coin balance, owned and equipped items and a daily coin gift, all
 * persisted through PlayerPrefs. The constructor builds every table, cue and character ticket into
 * one master list and into per-kind lists. It then loads coins, makes the saved cue and two
 * characters owned, restores other purchases from saved keys and loads the gift date. A purchase
 * flows from BuyTicket_Virtual through BuyTicket_Free into HandleTicketBought, which writes the
 * ticket id as a PlayerPrefs key. Read later treats the presence of that key as ownership. Callers
 * share one instance through GetInstance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Store
{
    /// <summary>
    /// Balance held as a float. The Coins setter writes it to the "coins" key, and the constructor
    /// loads it from there with a default of 300.
    /// </summary>
    private float m_coins;
    /// <summary>
    /// Last change to the balance. The Coins setter stores the difference and GainCoins stores the
    /// amount passed. It is reset to 0 at construction, so a loaded balance does not count as
    /// gained.
    /// </summary>
    private float m_coinsGained;
    /// <summary>
    /// Every ticket of every kind. FindTicket and Read search only this list, so a ticket left out
    /// of it can neither be found by id nor restored as bought.
    /// </summary>
    private List<Ticket> m_tickets;
    private List<CharacterTicket> m_characterTickets;
    private List<CueTicket> m_cueTickets;
    private List<TableTicket> m_tableTickets;
    /// <summary>
    /// Each table ticket goes into m_tableTickets and into exactly one of these three per-mode
    /// lists.
    /// </summary>
    private List<TableTicket> m_tableIATickets;
    private List<TableTicket> m_tablePracticeTickets;
    private List<TableTicket> m_tableVersusTickets;
    /// <summary>
    /// Current table. It is set only through the Table property, which HandleTicketBought uses when
    /// a table is bought, and never from saved data.
    /// </summary>
    private TableTicket m_table;
    private CueTicket m_cue;
    private CharacterTicket m_characterA;
    private CharacterTicket m_characterB;
    /// <summary>
    /// Moment of the last daily gift. TimeElapsedSinceGift and TimeLeftForGift both measure from
    /// it.
    /// </summary>
    private DateTime m_receivedCoinsDate;

    /// <summary>
    /// Raised by RefreshGift with the amount granted. Handlers run inside RefreshGift, before the
    /// new gift date is saved.
    /// </summary>
    public delegate void GiftTimeHandler (float coinsReceived);
    public event GiftTimeHandler GiftReceived;

    public Store ()
    {
        m_tickets = new List<Ticket> ();
        m_characterTickets = new List<CharacterTicket> ();
        m_cueTickets = new List<CueTicket> ();
        //Table 1
        m_tableTickets = new List<TableTicket> ();
        m_tableIATickets = new List<TableTicket> ();
        m_tablePracticeTickets = new List<TableTicket> ();
        m_tableVersusTickets = new List<TableTicket> ();

        // Ticket ids double as PlayerPrefs keys for ownership, so each must be unique and must
        // stay the same between runs.
        TableTicket tableTicket = new TableTicket ("table-1-IA", 0, "Low Table", string.Empty, (Texture2D)Resources.Load ("Textures/Tables/table-1", typeof(Texture2D)), 200);
        m_tableTickets.Add (tableTicket);
        m_tableIATickets.Add (tableTicket);
        m_tickets.Add (tableTicket);
		
        tableTicket = new TableTicket ("table-2-IA", 250, "Medium Table", string.Empty, (Texture2D)Resources.Load ("Textures/Tables/table-1", typeof(Texture2D)), 500);
        m_tableTickets.Add (tableTicket);
        m_tableIATickets.Add (tableTicket);
        m_tickets.Add (tableTicket);
		
        tableTicket = new TableTicket ("table-3-IA", 500, "High Table", string.Empty, (Texture2D)Resources.Load ("Textures/Tables/table-1", typeof(Texture2D)), 1000);
        m_tableTickets.Add (tableTicket);
        m_tableIATickets.Add (tableTicket);
        m_tickets.Add (tableTicket);
		
        tableTicket = new TableTicket ("table-1-practice", 0, "Low Table", string.Empty, (Texture2D)Resources.Load ("Textures/Tables/table-1", typeof(Texture2D)), 50);
        m_tableTickets.Add (tableTicket);
        m_tablePracticeTickets.Add (tableTicket);
        m_tickets.Add (tableTicket);
		
        tableTicket = new TableTicket ("table-1-versus", 0, "Low Table", string.Empty, (Texture2D)Resources.Load ("Textures/Tables/table-1", typeof(Texture2D)), 50);
        m_tableTickets.Add (tableTicket);
        m_tableVersusTickets.Add (tableTicket);
        m_tickets.Add (tableTicket);

        //CUE 1
        CueTicket cueTicket = new CueTicket ("cue-1", 0, "Wooden Cue", string.Empty, (Material)Resources.Load ("Materials/Cues/cue-1", typeof(Material)), (Texture2D)Resources.Load ("Textures/Cues/cue-1", typeof(Texture2D)));
        m_cueTickets.Add (cueTicket);
        m_tickets.Add (cueTicket);

        //CUE 2
        cueTicket = new CueTicket ("cue-2", 1000, "Classic Cue", string.Empty, (Material)Resources.Load ("Materials/Cues/cue-2", typeof(Material)), (Texture2D)Resources.Load ("Textures/Cues/cue-2", typeof(Texture2D)));
        m_cueTickets.Add (cueTicket);
        m_tickets.Add (cueTicket);

        //CUE 3
        cueTicket = new CueTicket ("cue-3", 1500, "Retro Cue", string.Empty, (Material)Resources.Load ("Materials/Cues/cue-3", typeof(Material)), (Texture2D)Resources.Load ("Textures/Cues/cue-3", typeof(Texture2D)));
        m_cueTickets.Add (cueTicket);
        m_tickets.Add (cueTicket);

        //CUE 4
        cueTicket = new CueTicket ("cue-4", 2000, "Flaming Cue", string.Empty, (Material)Resources.Load ("Materials/Cues/cue-4", typeof(Material)), (Texture2D)Resources.Load ("Textures/Cues/cue-4", typeof(Texture2D)));
        m_cueTickets.Add (cueTicket);
        m_tickets.Add (cueTicket);

        //CUE 5
        cueTicket = new CueTicket ("cue-5", 3000, "Darkblood Cue", string.Empty, (Material)Resources.Load ("Materials/Cues/cue-5", typeof(Material)), (Texture2D)Resources.Load ("Textures/Cues/cue-5", typeof(Texture2D)));
        m_cueTickets.Add (cueTicket);
        m_tickets.Add (cueTicket);

        //CHARACTER PETER
        CharacterTicket character = new CharacterTicket ("character-1", 1, 0, "Peter", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-1", typeof(Texture2D)));
        m_characterTickets.Add (character);
        m_tickets.Add (character);

        //CHARACTER GLENN
        character = new CharacterTicket ("character-2", 2, 0, "Glenn", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-2", typeof(Texture2D)));
        m_characterTickets.Add (character);
        m_tickets.Add (character);

		//CHARACTER JACOB
		character = new CharacterTicket ("character-3", 3, 0, "Jacob", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-3", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);
		
        //CHARACTER 4
        character = new CharacterTicket ("character-4", 4, 0, "Gabby", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-4", typeof(Texture2D)));
        m_characterTickets.Add (character);
        m_tickets.Add (character);

		//CHARACTER 5
		character = new CharacterTicket ("character-5", 5, 0, "Graham", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-5", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 6
		character = new CharacterTicket ("character-6", 6, 0, "Blake", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-6", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER GREGG
		character = new CharacterTicket ("character-7", 7, 0, "Gregg", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-7", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 8
		character = new CharacterTicket ("character-8", 8, 0, "Fred", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-8", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 9
		character = new CharacterTicket ("character-9", 9, 0, "Izzy", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-9", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 10
		character = new CharacterTicket ("character-10", 10, 0, "Dominique", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-10", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 11
		character = new CharacterTicket ("character-11", 11, 0, "Luke", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-11", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 12
		character = new CharacterTicket ("character-12", 12, 0, "Ethan", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-12", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 13
		character = new CharacterTicket ("character-13", 13, 0, "Pauly", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-13", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 14
		character = new CharacterTicket ("character-14", 14, 0, "Sheldon", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-14", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);
		
		//CHARACTER 15
		character = new CharacterTicket ("character-15", 15, 0, "Charles", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-15", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 16
		character = new CharacterTicket ("character-16", 16, 0, "Kate", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-16", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 17
		character = new CharacterTicket ("character-17", 17, 0, "Matt", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-17", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 18
		character = new CharacterTicket ("character-18", 18, 0, "Dwight", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-18", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 19
		character = new CharacterTicket ("character-19", 19, 0, "Peter", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-19", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		//CHARACTER 20
		character = new CharacterTicket ("character-20", 20, 0, "Martha", string.Empty, (Texture2D)Resources.Load ("Textures/GUI/Characters/character-20", typeof(Texture2D)));
		m_characterTickets.Add (character);
		m_tickets.Add (character);

		// Assigned to the field rather than the Coins property, so loading neither writes the
		// value back nor counts it as gained.
		m_coins = PlayerPrefs.GetFloat ("coins", 300);
        m_coinsGained = 0;

        // The saved id must name an existing cue. An unknown id yields null, and EquipCue reads
        // cue.Bought without checking for null. An id naming a ticket of another kind makes the
        // cast inside FindTicket<T> throw.
        CueTicket cue = FindTicket<CueTicket> (PlayerPrefs.GetString ("cue", "cue-1"));
        // Marks the cue owned before equipping it, because EquipCue returns early for an unbought
        // cue. On first run this also writes the cue's ownership key.
        BuyTicket_Free (cue);
        EquipCue (cue);

        // Both characters come from CharacterIds constants. They are made owned without charging
        // coins and assigned to players A and B.
        m_characterA = FindCharacterTicket (CharacterIds.Ipsiloneddi);
        BuyTicket_Free (m_characterA);
        m_characterB = FindCharacterTicket (CharacterIds.SecretaryODell);
        BuyTicket_Free (m_characterB);

        // Runs after the free grants above and only ever sets Bought to true, so it adds saved
        // purchases without undoing those grants.
        Read ();

        // With no stored gift date this falls back to now, so a first run starts the 24-hour wait
        // instead of granting a gift at once; so does a date that this culture cannot read, such as
        // one written in another culture's format. The date is written in the round-trip format,
        // which every culture reads alike.
        if (!DateTime.TryParse (PlayerPrefs.GetString ("received coins", DateTime.Now.ToString ("o")), out m_receivedCoinsDate)) {
            m_receivedCoinsDate = DateTime.Now;
        }
        // Writing the date back at once keeps the fallback moment, so the next run counts from it
        // rather than from its own start.
        PlayerPrefs.SetString ("received coins", m_receivedCoinsDate.ToString ("o"));
        PlayerPrefs.Save ();

    }

    #region SINGLETON

    private static Store s_instance = null;

    /// <summary>
    /// Builds the shared instance without returning it. GetInstance does the same lazily, and both
    /// use s_instance, so only the first call builds the catalogue.
    /// </summary>
    public static void Instance ()
    {
        if (s_instance == null) {
            s_instance = new Store ();
        }
    }

    public static Store GetInstance ()
    {	
        if (s_instance == null) {
            s_instance = new Store ();
        }
        return s_instance;
    }

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Gets or sets the coins.
    /// </summary>
    /// <value>The coins.</value>
    public float Coins {
        get {
            return m_coins;
        }
        set {
            // Records the signed difference before overwriting: going from 300 to 1300 gives
            // +1000, and from 1300 to 300 gives -1000. PlayerPrefs.Save is not called here, so the
            // value reaches disk on a later Save or when Unity writes prefs on quit.
            m_coinsGained = value - m_coins;
            m_coins = value;
            PlayerPrefs.SetFloat ("coins", m_coins);
        }
    }

    /// <summary>
    /// Gets the coins gained.
    /// </summary>
    /// <value>The coins gained.</value>
    public float CoinsGained {
        get {
            return m_coinsGained;
        }
    }

    /// <summary>
    /// Gets the character tickets.
    /// </summary>
    /// <value>The character tickets.</value>
    public List<CharacterTicket> CharacterTickets {
        get {
            // Returns the live list, not a copy, so a caller that adds or removes entries changes
            // the catalogue itself.
            return m_characterTickets;
        }
    }

    /// <summary>
    /// Gets the cue tickets.
    /// </summary>
    /// <value>The cue tickets.</value>
    public List<CueTicket> CueTickets {
        get {
            return m_cueTickets;
        }
    }

    /// <summary>
    /// Gets the table tickets.
    /// </summary>
    /// <value>The table tickets.</value>
    public List<TableTicket> TableTickets {
        get {
            return m_tableTickets;
        }
    }

    /// <summary>
    /// Gets the table tickets for IA mode.
    /// </summary>
    /// <value>The table tickets for IA mode.</value>
    public List<TableTicket> TableIATickets {
        get {
            return m_tableIATickets;
        }
    }

    /// <summary>
    /// Gets the table tickets for practice mode.
    /// </summary>
    /// <value>The table tickets for practice mode.</value>
    public List<TableTicket> TablePracticeTickets {
        get {
            return m_tablePracticeTickets;
        }
    }

    /// <summary>
    /// Gets the table tickets for versus mode.
    /// </summary>
    /// <value>The table tickets for versus mode.</value>
    public List<TableTicket> TableVersusTickets {
        get {
            return m_tableVersusTickets;
        }
    }

    /// <summary>
    /// Gets or sets the current table.
    /// </summary>
    /// <value>The table.</value>
    public TableTicket Table {
        get {
            return m_table;
        }
        set {
            m_table = value;
        }
    }

    /// <summary>
    /// Gets or sets the current cue.
    /// </summary>
    /// <value>The cue.</value>
    public CueTicket Cue {
        get {
            return m_cue;
        }
        set {
            m_cue = value;
        }
    }

    /// <summary>
    /// Gets or sets the character player A.
    /// </summary>
    /// <value>The character a.</value>
    public CharacterTicket CharacterA {
        get {
            return m_characterA;
        }
        set {
            m_characterA = value;
        }
    }

    /// <summary>
    /// Gets or sets the character player B.
    /// </summary>
    /// <value>The character b.</value>
    public CharacterTicket CharacterB {
        get {
            return m_characterB;
        }
        set {
            m_characterB = value;
        }
    }

    /// <summary>
    /// Gets the received coins date.
    /// </summary>
    /// <value>The received coins date.</value>
    public DateTime ReceivedGiftDate {
        get { 
            return m_receivedCoinsDate;
        }
    }

    #endregion

    #region GENERAL METHODS

    /// <summary>
    /// Gains the coins.
    /// </summary>
    public void GainCoins (float coins)
    {
        // Goes through the setter, which persists the balance and stores the difference. The next
        // line then sets CoinsGained to the amount passed; for example, 300 plus 50 gives 50.
        Coins += coins;
        m_coinsGained = coins;
    }

    /// <summary>
    /// Equips the cue.
    /// </summary>
    public void EquipCue (CueTicket cue)
    {
        // A cue that is unbought or already equipped leaves Cue, every Equipped flag and the saved
        // "cue" key unchanged.
        if (!cue.Bought) {
            return;
        }

        if (cue.Equipped) {
            return;
        }

        // Matches by id, so only a cue present in m_cueTickets becomes Cue and is written to the
        // "cue" key. For any other cue, Equipped stays false and the next loop is skipped.
        foreach (CueTicket value in m_cueTickets) {
            if (value.Id == cue.Id) {
                Cue = cue;
                Cue.Equipped = true;
                cue.Equipped = true;
                PlayerPrefs.SetString ("cue", Cue.Id);
            }
        }
	
        if (cue.Equipped) {
            // Unequips every other cue in the list, leaving the chosen cue as the only equipped
            // one.
            foreach (CueTicket value in m_cueTickets) {
                if (value.Id != cue.Id) {
                    value.Equipped = false;
                }
            }
        }
    }

    /// <summary>
    /// Gets the random character ticket.
    /// </summary>
    /// <returns>The random ticket.</returns>
    public CharacterTicket RandomCharacterTicket ()
    {
        // The int overload excludes its upper bound, so with the 20 characters built by the
        // constructor the index runs from 0 to 19.
        int id = UnityEngine.Random.Range (0, m_characterTickets.Count);
        return m_characterTickets [id];
    }

    /// <summary>
    /// Find ticket with the specified id.
    /// </summary>
    /// <returns>The ticket.</returns>
    /// <param name="id">Identifier.</param>
    public Ticket FindTicket (string id)
    {
        // Linear search that returns the first ticket whose id matches, or null when none does.
        foreach (Ticket value in m_tickets) {
            if (value.Id == id) {
                return value;
            }
        }

        return null;
    }

    public T FindTicket<T> (string id) where T : Ticket
    {
        // A direct cast: null passes through as null, but an id that names a ticket of another
        // kind throws InvalidCastException.
        return (T)FindTicket (id);
    }

    /// <summary>
    /// Finds the cue ticket.
    /// </summary>
    /// <returns>The cue ticket.</returns>
    /// <param name="cueId">Cue identifier.</param>
    public CueTicket FindCueTicket (int cueId)
    {
        // For example, 3 becomes "cue-3".
        string cueTicketId = "cue-"+cueId;
        return FindTicket<CueTicket> (cueTicketId);
    }

    public CharacterTicket FindCharacterTicket (int characterId)
    {
        string characterTicketId = "character-" + characterId;
        return FindTicket<CharacterTicket> (characterTicketId);
    }

    /// <summary>
    /// Buys a ticket with the specified currency.
    /// </summary>
    /// <returns>true</c> if this instance buy ticket virtual the specified ticket; otherwise, <c>false</c>.</returns>
    /// <param name="ticket">Ticket.</param>
    public bool BuyTicket_Virtual (Ticket ticket)
    {
        if (ticket == null) {
            return false;
        }

        // Affordability is checked first. With 1200 coins, a 1000-coin ticket succeeds and leaves
        // 200; with 900 coins the method returns false and nothing changes.
        if (m_coins < ticket.Price) {
            return false;
        }

        // Coins are taken only when BuyTicket_Free reports a new purchase, so an owned ticket
        // costs nothing and returns false. A consumable reports true every time, so it is charged
        // on each purchase. The deduction comes after HandleTicketBought's Save, so it is stored
        // on the next Save.
        if (BuyTicket_Free (ticket)) {
            Coins -= ticket.Price;
            return true;
        }

        return false;
    }

    /// <summary>
    /// An unknown id returns false without changing any state.
    /// </summary>
    public bool BuyTicket_Free (string id)
    {
        Ticket ticket = FindTicket (id);
        if (ticket == null) {
            return false;
        }

        return BuyTicket_Free (ticket);
    }

    /// <summary>
    /// Buys a ticket for free.
    /// </summary>
    /// <returns>true</c> if this instance buy ticket free the specified ticket; otherwise, <c>false</c>.</returns>
    /// <param name="ticket">Ticket.</param>
    public bool BuyTicket_Free (Ticket ticket)
    {
        if (ticket == null) {
            return false;
        }

        // Returning false for an owned ticket is what keeps BuyTicket_Virtual from charging twice.
        if (ticket.Bought) {
            return false;
        }

        // Bought must be set first, because HandleTicketBought returns early for unbought tickets;
        // for a consumable, it clears the flag again.
        ticket.Bought = true;
        HandleTicketBought (ticket);
        return true;
    }

    private void HandleTicketBought (Ticket ticket)
    {
        if (ticket == null) {
            return;
        }

        if (!ticket.Bought) {
            return;
        }

        bool save = true;

        // Each implemented interface is compared for exact equality with IConsumableTicket. A
        // consumable is reset to unbought and never saved, so it can be bought again and Read does
        // not restore it.
        Type[] ifaces = ticket.GetType ().GetInterfaces ();
        for (int i = 0; i < ifaces.Length; i++) {
            if (ifaces [i] == typeof(IConsumableTicket)) {
                ticket.Bought = false;
                save = false;
            }
        }

        // An exact type comparison, so only TableTicket itself becomes the current table, not a
        // subclass. This happens even when the table's key already exists.
        if (ticket.GetType () == typeof(TableTicket)) {
            Table = (TableTicket)ticket;
        }

        // An existing key is left as it is. The stored value is the id itself, and only the
        // presence of the key matters to Read.
        if (PlayerPrefs.HasKey (ticket.Id)) {
            save = false;
        }

        if (save) {
            PlayerPrefs.SetString (ticket.Id, ticket.Id);
        }

        // Runs for every bought ticket, consumable or not, flushing any pending PlayerPrefs
        // writes.
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Read items.
    /// </summary>
    private void Read ()
    {
        // Only sets Bought and does not call HandleTicketBought, so restoring a saved table does
        // not make it the current table.
        foreach (Ticket ticket in m_tickets) {
            if (PlayerPrefs.HasKey (ticket.Id)) {
                ticket.Bought = true;
            }
        }
    }

    /// <summary>
    /// Refreshs the gift.
    /// </summary>
    public void RefreshGift ()
    {
        // TimeSpan.Days counts whole days, so 23 hours 59 minutes gives 0 and 25 hours gives 1.
        // One gift is granted per call however many days have passed, so 3 days still yields a
        // single grant.
        if (TimeElapsedSinceGift ().Days > 0) {
            GainCoins (Configuration.COINS_RECEIVED_PER_DAY);

            if (GiftReceived != null) {
                // Passes the amount just recorded by GainCoins.
                GiftReceived (CoinsGained);
            }

            // The date resets to now, not to the old date plus 24 hours, so the next gift comes a
            // full day after this call.
            m_receivedCoinsDate = DateTime.Now;
            PlayerPrefs.SetString ("received coins", m_receivedCoinsDate.ToString ("o"));
            PlayerPrefs.Save ();
        }
    }

    /// <summary>
    /// Returns the time elapsed since last gift.
    /// </summary>
    /// <returns>The elapsed since gift.</returns>
    public TimeSpan TimeElapsedSinceGift ()
    {
        // Both sides use local time. The result is negative if the saved date lies in the future.
        return DateTime.Now - m_receivedCoinsDate;
    }

    /// <summary>
    /// Times left for next gift.
    /// </summary>
    /// <returns>The left for gift.</returns>
    public TimeSpan TimeLeftForGift ()
    {
        // For a gift received at 10:00, this returns 18 hours when called at 16:00. Once the day
        // has passed the result goes negative rather than stopping at zero.
        DateTime giftTime = m_receivedCoinsDate;
        giftTime = giftTime.AddHours (24);
        return giftTime - DateTime.Now;
    }

    #endregion
}
