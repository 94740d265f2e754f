namespace JalvoDex.Protocol
{
    /// <summary>
    /// A car's parts slot. The numbers are the server's parts_slot type and are sent as car_slot_type.
    /// </summary>
    public enum CarSlotType
    {
        Engine = 1,
        Transmission,
        Tire,
        Ecu,
        Nitro,
        Free1,
        Free2,
    }
}
