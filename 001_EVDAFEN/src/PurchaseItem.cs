/*
 * Packs a purchase's five fields into one '|'-separated string and back. ToString writes
 * productId, quantity, title, description and price in that order, e.g. "gems|1|Gems|Small
 * pack|0.99". Unpack reads them by position, so a '|' inside any field shifts the rest, and fewer
 * than five parts throws.
 */
using System;
using System.Text;

/// <summary>
/// Extra data fields for client/server end
/// </summary>
public class PurchaseItem
{
    public string productId;
    public int quantity;
    public string title;
    public string description;
    public string price = string.Empty;

    private char _delim = '|';

    public PurchaseItem()
    {
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(productId).Append(_delim).Append(quantity).Append(_delim).Append(title)
            .Append(_delim).Append(description).Append(_delim).Append(price);

        return sb.ToString();
    }

    public void Unpack(string packedString)
    {
        string[] fields = packedString.Split(_delim);

        this.productId = fields[0];
        this.quantity = int.Parse(fields[1]);
        this.title = fields[2];
        this.description = fields[3];
        this.price = fields[4];
    }
}
