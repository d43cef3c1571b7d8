namespace VELRENIA.RCD.Model.NetworkAddressConvertion
{
    /// <summary>
    /// V1: the address is a plain number. V2: the address is packed from a 14-digit meter serial
    /// with the meter and display types.
    /// </summary>
    public enum AlgorithmVersion
    {
        V1 = 1,
        V2 = 2
    }
}
