/*
 * Message data for buying a dog: dog ID, nickname, gender as text, and a promotion code.
 */
using UnityEngine;

public class BuyDog
{
    public string MessageName = "BuyDog";
    public int IDDog { get; set; }
    public string Nickname { get; set; }
    public string Gender { get; set; }
    public string PromotionCode { get; set; }
}
