/*
 * Message data naming a goods ID, an amount and a dog ID.
 */
using UnityEngine;

public class ConsumeGoods
{
    public string MessageName = "ConsumeGoods";
    public int GoodsID { get; set; }
    public int Amount { get; set; }
    public int DogID { get; set; }
}
