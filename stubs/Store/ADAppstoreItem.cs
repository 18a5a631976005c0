// Stand-in for the store plug-in's ADAppstoreItem: a product as the store lists it.
public class ADAppstoreItem
{
    public string id;
    public float price;
    public string formattedPrice;
    public string currencyCode;
}
