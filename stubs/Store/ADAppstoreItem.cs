// Stand-in for the store plug-in's ADAppstoreItem: a product as the store lists it.
public class ADAppstoreItem
{
    public string id;
    public string formattedPrice;
    public string currencyCode;
}
