namespace FenriRo.Enums
{
    /// <summary>
    /// "Who is living here?" values from the server's LivingHere list that the search page treats
    /// specially: a family member living there without paying is searched as one paying rent.
    /// </summary>
    public enum OwnerOccupiedType
    {
        HostedByFamilyNoPay = 4,
        HostedByFamilyPayRent = 5
    }
}
