/*
 * Message data naming a goods ID and an amount, with a per-instance name field.
 */
using UnityEngine;

public class BuyGoods
{
    public string MessageName = "BuyGoods";
    public int GoodsID { get; set; }
    public int Amount { get; set; }
}
