/*
 * A serializable pairing of one goods type with an integer amount, built by constructor or static
 * factory.
 */
using System;

[Serializable]
public class Goods {
    public GoodsType Type;
    public int Amount;

    public Goods(GoodsType type, int amount) {
        this.Type = type;
        this.Amount = amount;
    }

    public static Goods CreateGoodsOfType(GoodsType type, int amount) {
        return new Goods(type, amount);
    }
}
