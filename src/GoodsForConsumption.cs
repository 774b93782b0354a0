/*
 * Serializable wrapper around a Goods array, used for residence consumption lists.
 */
using System;

[Serializable]
public class GoodsForConsumption {
    public Goods[] Goods;
}
