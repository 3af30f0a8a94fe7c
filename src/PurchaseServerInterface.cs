/*
 * Server calls for in-app purchases, each run as a Unity coroutine: get a purchase id for a
 * product, send a store transaction, notify that it completed, and report charging errors by
 * purchase id.
 */
using System;
using UnityEngine;

public interface PurchaseServerInterface
{
    Coroutine RequestPurchaseId(string productId, Action<int> onSuccess, ErrorResponse onError);
    Coroutine SendTransaction(InAppPurchaseTransactionHolder.Transaction transaction, Action<PurchaseResult> onSuccess, ErrorResponse onError);
    Coroutine NotifyTransactionComplete(InAppPurchaseTransactionHolder.Transaction transaction);
    Coroutine SendChargingError(int purchaseId, string errorLog, string chargingResult);
}
