/*
 * Shows a purchase panel for the "gameBubble" item and closes it when the store reports a purchase
 * or a finished restore. Create loads the prefab once, attaches it under the UIRoot and calls
 * SetData, which subscribes both store events. The close button, purchase and restore handlers
 * each go through Close, which unsubscribes before destroying the panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Soomla.Store;

public class MiniGamePurchaseMenu : MonoBehaviour
{
    private static GameObject _prefab;

    public static MiniGamePurchaseMenu Create()
    {
        if (_prefab == null)
        {
            _prefab = Resources.Load ("Prefabs/Panels/MiniGamePurchaseMenu") as GameObject;
        }
        
        var uiRoot = FindObjectOfType (typeof(UIRoot)) as UIRoot;
        var instance = NGUITools.AddChild (uiRoot.gameObject, _prefab);
        var component = instance.GetComponent<MiniGamePurchaseMenu>();
        instance.GetComponent<UIWidget> ().SetAnchor (uiRoot.gameObject, 0, 0, 0, 0);
        component.SetData ();
        return component;
    }

    public void SetData()
    {
        // Must be balanced by Close; otherwise the static store events keep a handler on this
        // panel.
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
    }
    
    /// <summary>
    /// The preloader is hidden here only when BuyItem throws; a completed purchase closes the panel
    /// through OnMarketPurchase.
    /// </summary>
    public void OnBtnClickPurchase()
    {
        Debug.Log ("OnBtnClickPurchase");

        try
        {
            PreloaderMenu.Show();
            StoreInventory.BuyItem ("gameBubble");
        }
        catch (Exception)
        {
            PreloaderMenu.Hide();
        }
    }

    public void OnBtnClickRestore()
    {
        Debug.Log ("OnBtnClickRestore");
        
        SoomlaStore.RestoreTransactions ();
    }
    
    public void OnBtnClickClose()
    {
        Debug.Log ("OnBtnClickClose");
        Close ();
    }
    
    public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) 
    {
        Close ();
    }
    
    /// <summary>
    /// Closes whether or not the restore succeeded.
    /// </summary>
    public void OnRestoreTransactionsFinished(bool success)
    {
        Close ();
    }

    /// <summary>
    /// Both handlers are removed before Destroy so the static store events stop calling this panel.
    /// </summary>
    void Close()
    {
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
        Destroy (gameObject);
    }
}
