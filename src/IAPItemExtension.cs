/*
 * Extends IAPItem with SelectIAPItem, which only logs its productId.
 */
using UnityEngine;
using SIS;

public static class IAPItemExtension
{
    public static void SelectIAPItem( this IAPItem iapItem )
    {
        Debug.Log( iapItem.productId );
    }
}
