/// <summary>
/// Marks a ticket that can be bought again and again.
/// </summary>
public interface IConsumableTicket {
}
