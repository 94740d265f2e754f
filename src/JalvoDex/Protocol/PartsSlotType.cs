namespace JalvoDex.Protocol
{
    /// <summary>
    /// A part's type. The numbers are the server's part type and are sent as parts_slot_type; both
    /// free car slots take Free parts.
    /// </summary>
    public enum PartsSlotType
    {
        Engine = 1,
        Transmission,
        Tire,
        Ecu,
        Nitro,
        Free,
    }
}
