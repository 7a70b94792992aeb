/*
 * Plain record of one order, holding goods id and count, order id and time text, paid total as a
 * string, status, free flag, estimated and subsidy amounts, and an image string.
 */
using UnityEngine;

public class TBOrderInfo 
{
    public long GoodsID { get; set; }
    public string OrderID { get; set; }
    public string GoodsName { get; set; }
    public long GoodsNum { get; set; }
    public string OrderTime { get; set; }
    public string AlipayTotalPrice { get; set; }
    public int OrderStatus { get; set; }
    public float EstimateMoney { get; set; }
    public string UserName { get; set; }
    public int IsFree { get; set; }
    public float Subsidy { get; set; }
    public string GoodsImg { get; set; }
}
