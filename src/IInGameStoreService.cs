using System;
using UnityEngine;
using P31RestKit;
using InGameStore.Protocol;


/// <summary>
/// インゲームアイテム購入アダプタ
/// </summary>
public interface IInGameStoreService
{
    /// <summary>
    /// 支払処理が未完了のトランザクションの取得
    /// </summary>
    void GetPendingTransactions(InGameStore.Protocol.GetPendingTransactions.Request req, AsyncCallback<InGameStore.Protocol.GetPendingTransactions.Response> callback);

    /// <summary>
    /// 過去に決済完了したトランザクションを復元する
    /// </summary>
    void RestoreComplatedTransactions(InGameStore.Protocol.RestoreComplatedTransactions.Request req, AsyncCallback<InGameStore.Protocol.RestoreComplatedTransactions.Response> callback);

    /// <summary>
    /// 処理可否の確認
    /// </summary>
    void CanMakePayments(InGameStore.Protocol.CanMakePayments.Request req, AsyncCallback<InGameStore.Protocol.CanMakePayments.Response> callback);

    /// <summary>
    /// ストアの商品情報を取得する
    /// </summary>
    void RequestProductData(InGameStore.Protocol.RequestProductData.Request req, AsyncCallback<InGameStore.Protocol.RequestProductData.Response> callback);

    /// <summary>
    /// 支払いリクエスト送信
    /// </summary>
    void PurchaseProduct(InGameStore.Protocol.PurchaseProduct.Request req, AsyncCallback<InGameStore.Protocol.PurchaseProduct.Response> callback);

    /// <summary>
    /// 支払処理完了を通知する
    /// </summary>
    void FinishPendingTransaction(InGameStore.Protocol.FinishPendingTransaction.Request req, AsyncCallback<InGameStore.Protocol.FinishPendingTransaction.Response> callback);
}
