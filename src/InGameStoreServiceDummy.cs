/*
 * Answers every store request synchronously, inside the call itself, with a null response and the
 * NotSupportPlatform error. Callers therefore get the same unsupported result for each operation,
 * and no billing work is done. No state is kept between calls, and the request arguments are never
 * read.
 */
using UnityEngine;
using System;

public class InGameStoreServiceDummy : MonoBehaviour , IInGameStoreService
{
    void IInGameStoreService.GetPendingTransactions(
        InGameStore.Protocol.GetPendingTransactions.Request req,
        AsyncCallback<InGameStore.Protocol.GetPendingTransactions.Response> callback
    )
    {
        // A null callback is skipped, in which case the call has no effect. The other five methods
        // follow this same pattern, differing only in their request and response types.
        if(callback!=null)
        {
            callback(null, AsyncRequestError.NotSupportPlatform);
        }
    }

    void IInGameStoreService.RestoreComplatedTransactions(
        InGameStore.Protocol.RestoreComplatedTransactions.Request req,
        AsyncCallback<InGameStore.Protocol.RestoreComplatedTransactions.Response> callback
    )
    {
        if(callback!=null)
        {
            callback(null, AsyncRequestError.NotSupportPlatform);
        }
    }

    void IInGameStoreService.CanMakePayments(
        InGameStore.Protocol.CanMakePayments.Request req,
        AsyncCallback<InGameStore.Protocol.CanMakePayments.Response> callback
    )
    {
        if(callback!=null)
        {
            callback(null, AsyncRequestError.NotSupportPlatform);
        }
    }

    void IInGameStoreService.RequestProductData(
        InGameStore.Protocol.RequestProductData.Request req,
        AsyncCallback<InGameStore.Protocol.RequestProductData.Response> callback
    )
    {
        if(callback!=null)
        {
            callback(null, AsyncRequestError.NotSupportPlatform);
        }
    }

    void IInGameStoreService.PurchaseProduct(
        InGameStore.Protocol.PurchaseProduct.Request req,
        AsyncCallback<InGameStore.Protocol.PurchaseProduct.Response> callback
    )
    {
        if(callback!=null)
        {
            callback(null, AsyncRequestError.NotSupportPlatform);
        }
    }

    void IInGameStoreService.FinishPendingTransaction(
        InGameStore.Protocol.FinishPendingTransaction.Request req,
        AsyncCallback<InGameStore.Protocol.FinishPendingTransaction.Response> callback
    )
    {
        if(callback!=null)
        {
            callback(null, AsyncRequestError.NotSupportPlatform);
        }
    }
}
