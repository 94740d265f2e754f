/*
 * Drives a step-by-step in-app purchase test screen as a state machine. Each nested StateDelegate
 * subclass sends one in-game store request in Start, keeps the response its callback returns, and
 * draws buttons in OnGUI that choose the next state. The flow runs from start to the
 * pending-transaction check, the payment capability check, the product list, the purchase,
 * finishing the transaction, and back to start. A failed request jumps to StateError. The
 * MonoBehaviour holds the active state and a queued next state: assigning stateDelegate only
 * queues, and Update swaps the queued state in and calls its Start once.
 */
using UnityEngine;
using InGameStore.Protocol;

public class ValvanorInGameStoreTest : MonoBehaviour
{
	/// <summary>
	/// Base for every screen state; the parent passes itself in so a state can queue its successor
	/// through parent.stateDelegate, and the base methods do nothing.
	/// </summary>
	public class StateDelegate
	{
		/// <summary>
		/// Shared minimum size for the large buttons; each state instance builds its own array.
		/// </summary>
		protected GUILayoutOption[] buttonOptions = new GUILayoutOption[] {
			GUILayout.MinHeight(100),GUILayout.MinWidth(200)
		};

		public virtual void Start(ValvanorInGameStoreTest parent)
		{
		}

		public virtual void Update(ValvanorInGameStoreTest parent)
		{
		}
		
		public virtual void OnGUI (ValvanorInGameStoreTest parent)
		{
		}
	}

	/// <summary>
	/// 開始待機状態.
	/// </summary>
	public class StateStartWait : StateDelegate
	{
		public override void Start(ValvanorInGameStoreTest parent)
		{
		}
		
		public override void OnGUI (ValvanorInGameStoreTest parent)
		{
			// Starting always begins with the pending-transaction check, so leftovers from earlier
			// purchases are offered before anything new is bought.
			if (GUILayout.Button ("開始！", buttonOptions)) {
				parent.stateDelegate = new StateCheckPendingTransactions ();
			}
			if (GUILayout.Button ("トランザクション復帰開始！", buttonOptions)) {
				var request = new InGameStore.Protocol.RestoreComplatedTransactions.Request ();
				// The restore request is sent with an empty callback, so the screen stays in this
				// state whatever the result.
				GARRIREXRacing.service.inGameStore.RestoreComplatedTransactions(request, (InGameStore.Protocol.RestoreComplatedTransactions.Response response, AsyncRequestError err)=>{});
			}
		}
	}
	
	/// <summary>
	/// 未完了のトランザクションの検索
	/// </summary>
	public class StateCheckPendingTransactions : StateDelegate
	{
		/// <summary>
		/// Stays null until the request succeeds, which is how OnGUI knows the answer has arrived.
		/// </summary>
		InGameStore.Protocol.GetPendingTransactions.Response res;

		public override void Start(ValvanorInGameStoreTest parent)
		{
			var request = new InGameStore.Protocol.GetPendingTransactions.Request();
			GARRIREXRacing.service.inGameStore.GetPendingTransactions(request, (InGameStore.Protocol.GetPendingTransactions.Response response, AsyncRequestError err)=>
			{
				// On failure the response stays null and the error state is queued, taking over on
				// the next Update.
				if(err == AsyncRequestError.Success)
				{
					res = response;
				}else{
					parent.stateDelegate = new StateError();
				}
			});
		}

		public override void OnGUI (ValvanorInGameStoreTest parent)
		{
			if(res != null)
			{
				GUILayout.Label ("transactions.Length: " + res.transactions.Length);
				if(res.transactions.Length > 0)
				{
					GUILayout.Label ("未完了のトランザクションを処理しますか？");
					GUILayout.BeginHorizontal();
					if(GUILayout.Button ("YES", buttonOptions))
					{
						// Only the first pending transaction is finished per pass: with three
						// pending, YES finishes one and the flow returns to StateStartWait, and
						// pressing start again re-queries and lists two.
						parent.stateDelegate = new StateRequestFinishPendingTransaction(res.transactions[0].transactionIdentifier);
					}
					if(GUILayout.Button ("NO", buttonOptions))
					{
						parent.stateDelegate = new StateCanMakePayments();
					}
					GUILayout.EndHorizontal();
				}else{
					if(GUILayout.Button ("Next", buttonOptions))
					{
						parent.stateDelegate = new StateCanMakePayments ();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// アプリ内決裁能力問い合わせ
	/// </summary>
	public class StateCanMakePayments : StateDelegate
	{
		InGameStore.Protocol.CanMakePayments.Response res;

		public override void Start(ValvanorInGameStoreTest parent)
		{
			var request = new InGameStore.Protocol.CanMakePayments.Request ();
			GARRIREXRacing.service.inGameStore.CanMakePayments(request, (InGameStore.Protocol.CanMakePayments.Response response, AsyncRequestError err)=>
			{
				if(err == AsyncRequestError.Success)
				{
					res = response;
				}
				else
				{
					parent.stateDelegate = new StateError();
				}
			});
		}

		public override void OnGUI (ValvanorInGameStoreTest parent)
		{
			if(res != null)
			{
				// When payments are not allowed no button is drawn, so the flow stops on this
				// screen.
				if(!res.canMakePayments)
				{
					GUILayout.Label ("購入権限がありません", buttonOptions);
				}else{
					GUILayout.Label ("CanMakePayments: " + res.canMakePayments);
					if(GUILayout.Button ("Next", buttonOptions))
					{
						parent.stateDelegate = new StateRequestProductData();
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// 商品情報を取得する
	/// </summary>
	public class StateRequestProductData : StateDelegate
	{
		InGameStore.Protocol.RequestProductData.Response res;
		public override void Start(ValvanorInGameStoreTest parent)
		{
			var request = new InGameStore.Protocol.RequestProductData.Request ();
			// productIdArray is the outer class's static field, shared by every instance.
			request.productId = productIdArray;
			GARRIREXRacing.service.inGameStore.RequestProductData(request, (InGameStore.Protocol.RequestProductData.Response response, AsyncRequestError err)=>
			{
				if(err == AsyncRequestError.Success)
				{
					res = response;
				}
				else
				{
					parent.stateDelegate = new StateError();
				}
			});
		}

		public override void OnGUI (ValvanorInGameStoreTest parent)
		{
			if(res == null)
			{
				GUILayout.Label ("購入可能商品問い合わせ中");
			}else{
				if(res.products.Length == 0)
				{
					GUILayout.Label ("購入可能な商品はありません", buttonOptions);
				}else{
					for(int i = 0; i < res.products.Length; ++i)
					{
						if(GUILayout.Button ("商品名:" + res.products[i].title + "値段:" + res.products[i].formattedPrice
							+ "(" + res.products[i].productIdentifier + ")", buttonOptions))
						{
							parent.stateDelegate = new StateRequestPurchaseProduct(res.products[i].productIdentifier);
							// Stops drawing the remaining product buttons once one is chosen in
							// this GUI pass.
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 商品を購入
	/// </summary>
	public class StateRequestPurchaseProduct : StateDelegate
	{
		string productIdentifier;
		InGameStore.Protocol.PurchaseProduct.Response res;
		public StateRequestPurchaseProduct(string productIdentifier)
		{
			this.productIdentifier = productIdentifier;
		}

		public override void Start(ValvanorInGameStoreTest parent)
		{
			var request = new InGameStore.Protocol.PurchaseProduct.Request ();
			request.productIdentifier = productIdentifier;
			// Each purchase asks for exactly one unit.
			request.quantity = 1;
			GARRIREXRacing.service.inGameStore.PurchaseProduct(request, (InGameStore.Protocol.PurchaseProduct.Response response, AsyncRequestError err)=>
			{
				if(err == AsyncRequestError.Success)
				{
					res = response;
				}
				else
				{
					parent.stateDelegate = new StateError();
				}
			});
		}

		public override void OnGUI (ValvanorInGameStoreTest parent)
		{
			if(res == null)
			{
				GUILayout.Label ("購入処理中");
			}else{
				// 処理完了
				if(res.status == PurchaseProduct.Response.Status.Cancel)
				{
					GUILayout.Label ("Cancel");
					if(GUILayout.Button ("Next", buttonOptions))
					{
						parent.stateDelegate = new StateStartWait ();
					}
				}else{
					// Any status other than Cancel is treated as completed, and finishing uses the
					// transaction identifier from this response.
					GUILayout.Label ("購入完了");
					if(GUILayout.Button ("Next", buttonOptions))
					{
						parent.stateDelegate = new StateRequestFinishPendingTransaction(res.transactionIdentifier);
					}
					// Going back without finishing leaves the transaction pending, so the next
					// pending check lists it again; this button uses the default size.
					if(GUILayout.Button ("トランザクション残して戻る"))
					{
						parent.stateDelegate = new StateCheckPendingTransactions();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 購入トランザクションを完了
	/// </summary>
	public class StateRequestFinishPendingTransaction : StateDelegate
	{
		string transactionIdentifier;
		InGameStore.Protocol.FinishPendingTransaction.Response res;
		public StateRequestFinishPendingTransaction(string transactionIdentifier)
		{
			this.transactionIdentifier = transactionIdentifier;
		}
		
		public override void Start(ValvanorInGameStoreTest parent)
		{
			var request = new InGameStore.Protocol.FinishPendingTransaction.Request ();
			request.transactionIdentifier = transactionIdentifier;
			GARRIREXRacing.service.inGameStore.FinishPendingTransaction(request,  (InGameStore.Protocol.FinishPendingTransaction.Response response, AsyncRequestError err)=>
			{
				if(err == AsyncRequestError.Success)
				{
					res = response;
				}
				else
				{
					parent.stateDelegate = new StateError ();
				}
			});
		}
		
		public override void OnGUI (ValvanorInGameStoreTest parent)
		{
			if(res == null)
			{
				GUILayout.Label ("購入終了処理中");
			}else{
				// 処理完了
				GUILayout.Label ("購入終了処理完了");
				if(GUILayout.Button ("Next", buttonOptions))
				{
					// After finishing, the flow returns to the start screen rather than ending.
					parent.stateDelegate = new StateStartWait ();
				}
			}
		}
	}
	
	/// <summary>
	/// エラー
	/// </summary>
	public class StateError : StateDelegate
	{
		public override void Start(ValvanorInGameStoreTest parent)
		{
		}

		public override void OnGUI (ValvanorInGameStoreTest parent)
		{
			GUILayout.Label ("Error");
			if(GUILayout.Button ("初めから"))
			{
				// Restarting goes straight to the pending check, skipping StateStartWait, and this
				// button uses the default size.
				parent.stateDelegate = new StateCheckPendingTransactions ();
			}
		}
	}

	/// <summary>
	/// Queued state written by the stateDelegate setter and consumed by Update.
	/// </summary>
	private StateDelegate mNextStateDelegate;
	private StateDelegate mStateDelegate;
	/// <summary>
	/// Reads return the active state, not a queued one; writes only queue, so a state that replaces
	/// itself inside OnGUI or a callback keeps running until the next Update, and if several writes
	/// come first the last one wins.
	/// </summary>
	public StateDelegate stateDelegate
	{
		get{ return mStateDelegate; }
		set{ mNextStateDelegate = value; }
	}
	
	private static string[] productIdArray = null;

	void Start ()
	{
		// Only queues the first state; the first Update activates it and calls its Start.
		stateDelegate = new StateStartWait ();
	}
	
	void Update ()
	{
		// mNextStateDelegate is cleared before Start runs, so a state queued from inside Start,
		// for instance by a callback that runs at once, is kept and activated on the following
		// frame.
		if(mNextStateDelegate != null)
		{
			mStateDelegate = mNextStateDelegate;
			mNextStateDelegate = null;
			mStateDelegate.Start (this);
		}
		if(stateDelegate != null)
		{
			stateDelegate.Update (this);
		}
	}
	
	private void OnGUI ()
	{
		// Unity may call OnGUI several times per frame; before the first Update activates a state,
		// nothing is drawn.
		if(stateDelegate != null)
		{
			stateDelegate.OnGUI (this);
		}
	}
}
