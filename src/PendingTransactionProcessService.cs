/*
 * Replays pending in-app store transactions against the game server as a frame-driven state
 * machine. CheckStart resets the result and sets the first state; Update then calls whichever
 * StateUpdate delegate is current, once per frame. Each state that sends a request first switches
 * to a matching empty Wait state, and the request's callback picks the next state, so nothing is
 * resent while a reply is outstanding. The flow fetches gold product IDs, then the pending
 * transactions for them, then for each transaction buys gold, verifies, runs the after-verify step
 * and finishes the transaction before moving to the next index. An error ends the run with
 * result.state Finished and the error in result.code.
 */
using JalvoDex.Protocol;
using InGameStore.Protocol;
using UnityEngine;

public class PendingTransactionProcessService : MonoBehaviour {
	/// <summary>
	/// Product IDs from the last ShopsGetGoldsInfo reply, used as the filter for
	/// GetPendingTransactions.
	/// </summary>
	private string[] lastGetGoldsProdctIdArray;
	private const int BuyGoldRtryWaitRemainInitMs = 1000;
	private delegate void StateUpdate();
	/// <summary>
	/// Current state; when null, Update does nothing.
	/// </summary>
	private StateUpdate _stateUpdate;
	private ShopsBuyGold.Response currentBuyGoldResponse;
	private ShopsVerifyBuyGold.Response currentVerifyBuyGoldResponse;
	private GetPendingTransactions.Response.Transaction[] transactions;
	/// <summary>
	/// Index into transactions of the one being processed; currentTransaction reads through it.
	/// </summary>
	private int processTransactionIndex;
	/// <summary>
	/// Counts transactions whose verify returned FaildNotCloseTransaction; a nonzero count turns a
	/// completed run's code into PendingTransactionFaildTransactions.
	/// </summary>
	private int faildProcessTransactionCount;
	/// <summary>
	/// Seconds left before a retry; both retry-wait states count it down with Time.deltaTime.
	/// </summary>
	private float buyGoldRtryWaitRemain = 1.0f;
	/// <summary>
	/// A single instance handed out through result and changed in place, so callers can hold it and
	/// watch state and code.
	/// </summary>
	private Result _result = new Result();
	
	public enum ResultState
	{
		Finished,
		Process,
	}

	public class Result
	{
		public ResultState state;
		public AsyncRequestError code;
	}

	public Result result { get { return _result; } }

	/// <summary>
	/// Ignored while a run is in progress, so two runs never share the transaction index. Otherwise
	/// the code is reset to None and the first request goes out on the next Update.
	/// </summary>
	public void CheckStart()
	{
		if (_result.state == ResultState.Process)
		{
			// During execution
			return;
		}
		_result.state = ResultState.Process;
		_result.code = AsyncRequestError.None;
		stateUpdate = StateShopsGetGoldsInfo;
	}

	/// <summary>
	/// Both the birthday and the server connection are required; a missing one ends the run with
	/// its own code.
	/// </summary>
	private void StateShopsGetGoldsInfo()
	{
		var birthdayString = GARRIREXRacing.service.termsOfService.GetBirthday();
		if (birthdayString == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionBirthdayNotFound;
			stateUpdate = null;
			return;
		}
		if (bsConnectionService == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionBsConnectionServiceNotFound;
			stateUpdate = null;
			return;
		}
		var request = new ShopsGetGoldsInfo.Request();
		 request.birthday = birthdayString;
		// Switched to the wait state before sending, so a callback that fires right away still
		// gets the last word on the next state.
		stateUpdate = StateShopsGetGoldsInfoWait;
		bsConnectionService.ShopsGetGoldsInfo(request, (ShopsGetGoldsInfo.Response result, AsyncRequestError err) =>
		{
			if (err == AsyncRequestError.Success)
			{
				// These IDs become the product filter of the pending-transactions request.
				lastGetGoldsProdctIdArray = result.productId;
				stateUpdate = StateGetPendingTransactions;
			}
			else
			{
				_result.state = ResultState.Finished;
				_result.code = err;
				stateUpdate = null;
			}
		});
	}

	private void StateShopsGetGoldsInfoWait()
	{
		
	}

	/// <summary>
	/// Checks the birthday and the store service again in this later frame, then asks the store for
	/// pending transactions matching the saved product IDs.
	/// </summary>
	private void StateGetPendingTransactions()
	{
		
		if (GARRIREXRacing.service.termsOfService.GetBirthday() == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionBirthdayNotFound;
			stateUpdate = null;
			return;
		}
		if (ingameStoreService == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionInGameStoreServiceNotFound;
			return;
		}

		stateUpdate = StateGetPendingTransactionsWait;
		var request = new GetPendingTransactions.Request();
		request.productId = lastGetGoldsProdctIdArray;
		ingameStoreService.GetPendingTransactions(request, (GetPendingTransactions.Response result, AsyncRequestError err) =>
		{
			if (err == AsyncRequestError.Success)
			{
				// An empty list ends the run with Success without touching any transaction.
				if (result.transactions.Length <= 0)
				{
					_result.state = ResultState.Finished;
					_result.code = AsyncRequestError.Success;
				}
				else
				{
					// Each new batch resets the index and the failure count.
					transactions = result.transactions;
					processTransactionIndex = 0;
					faildProcessTransactionCount = 0;
					stateUpdate = StateBuyGold;
				}
			}
			else
			{
				_result.state = ResultState.Finished;
				_result.code = err;
			}
		});
	}
	
	private void StateGetPendingTransactionsWait()
	{
		
	}

	/// <summary>
	/// Sends the current transaction's receipts, currency and unit price; the reply's verify data
	/// feed StateVerifyBuyGold.
	/// </summary>
	private void StateBuyGold()
	{
		if (bsConnectionService == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionBsConnectionServiceNotFound;
			stateUpdate = null;
			return;
		}
		// currentTransaction is null when the list is unset or the index has passed its end.
		if (currentTransaction == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionCurrentTransactionIsNull;
			stateUpdate = null;
			return;
		}
		var request = new ShopsBuyGold.Request();
		request.productId = currentTransaction.productIdentifier;
		request.receipt = currentTransaction.transactionReceipt;
		request.receipt2 = currentTransaction.transactionReceipt2;
		request.currency = currentTransaction.currency;
		request.unitPrice = currentTransaction.unitPrice;
		stateUpdate = StateBuyGoldWait;
		bsConnectionService.ShopsBuyGold(request, (ShopsBuyGold.Response result, AsyncRequestError err) =>
		{
			if (err == AsyncRequestError.Success)
			{
				currentBuyGoldResponse = result;
				stateUpdate = StateVerifyBuyGold;
			}
			else
			{
				_result.state = ResultState.Finished;
				_result.code = err;
				stateUpdate = null;
			}
		});
	}

	private void StateBuyGoldWait()
	{
		
	}

	private void StateVerifyBuyGold()
	{
		if (bsConnectionService == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionBsConnectionServiceNotFound;
			stateUpdate = null;
			return;
		}
		if (currentTransaction == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionCurrentTransactionIsNull;
			stateUpdate = null;
			return;
		}
		// Combines the player data and product ID with the verify_id, verify_key, requestId,
		// currency and unitPrice taken from the buy reply.
		var request = new ShopsVerifyBuyGold.Request();
		request.reference = GARRIREXRacing.instance.playerData;
		request.product_id = currentTransaction.productIdentifier;
		request.verify_id = currentBuyGoldResponse.verify_id;
		request.verify_key = currentBuyGoldResponse.verify_key;
		request.requestId = currentBuyGoldResponse.requestId;
		request.currency = currentBuyGoldResponse.currency;
		request.unitPrice = currentBuyGoldResponse.unitPrice;
		stateUpdate = StateVerifyBuyGoldWait;
		bsConnectionService.ShopsVerifyBuyGold(request, (ShopsVerifyBuyGold.Response result, AsyncRequestError err) =>
		{
			if (err == AsyncRequestError.Success)
			{
				currentVerifyBuyGoldResponse = result;
				// A Process result waits about one second and then sends the same verify
				// request again. The retries have no upper limit.
				if (result.result == ShopsVerifyBuyGold.Response.Result.Process)
				{
					buyGoldRtryWaitRemain = 1f;
					stateUpdate = StateVerifyBuyGoldRtryWait;
				}
				else if (result.result == ShopsVerifyBuyGold.Response.Result.FaildNotCloseTransaction)
				{
					// The transaction counts as failed and is skipped without
					// FinishPendingTransaction; the run goes to the next one, or ends if it was
					// the last.
					faildProcessTransactionCount += 1;
					processTransactionIndex += 1;
					if (processTransactionIndex < transactions.Length)
					{
						stateUpdate = StateBuyGold;
					}
					else
					{
						_result.state = ResultState.Finished;
						_result.code = AsyncRequestError.PendingTransactionFaildTransactions;
						stateUpdate = null;
					}
				}
				else
				{
					// Any other result goes on to the after-verify step.
					stateUpdate = StateVerifyAfterBuyGold;
				}
			}
			else
			{
				_result.state = ResultState.Finished;
				_result.code = err;
				stateUpdate = null;
			}
		});
	}

	private void StateVerifyBuyGoldWait()
	{
		
	}

	/// <summary>
	/// Counts down about one second of frame time: at 60 frames per second the 1.0 drops below zero
	/// after roughly 61 frames, and then the verify request is sent again.
	/// </summary>
	private void StateVerifyBuyGoldRtryWait()
	{
		buyGoldRtryWaitRemain -= UnityEngine.Time.deltaTime;
		if (buyGoldRtryWaitRemain < 0.0f)
		{
			stateUpdate = StateVerifyBuyGold;
		}
	}

	private void StateVerifyAfterBuyGold()
	{
		// Without a verify response, the after-verify call is skipped and the transaction goes
		// straight to finishing.
		if (currentVerifyBuyGoldResponse != null)
		{
			var request = new ShopsAfterVerifyBuyGold.Request();
			request.requestId = currentVerifyBuyGoldResponse.afterRequestId;
			stateUpdate = StateVerifyAfterBuyGoldWait;
			bsConnectionService.ShopsAfterVerifyBuyGold(request, (ShopsAfterVerifyBuyGold.Response result, AsyncRequestError err) =>
			                                            {
				if (err == AsyncRequestError.Success)
				{
					// Process waits about a second and retries after-verify with no retry limit;
					// any other result goes on to finishing.
					if (result.result == ShopsAfterVerifyBuyGold.Response.Result.Process)
					{
						buyGoldRtryWaitRemain = 1.0f;
						stateUpdate = StateVerifyAfterBuyGoldRtryWait;
					}
					else
					{
						stateUpdate = StatePendingTransactionFinish;
					}
				}
				else
				{
					_result.state = ResultState.Finished;
					_result.code = err;
					stateUpdate = null;
				}
			});
		}
		else
		{
			stateUpdate = StatePendingTransactionFinish;
		}
	}
	
	private void StateVerifyAfterBuyGoldWait()
	{
		
	}

	private void StateVerifyAfterBuyGoldRtryWait()
	{
		buyGoldRtryWaitRemain -= UnityEngine.Time.deltaTime;
		if (buyGoldRtryWaitRemain < 0.0f)
		{
			stateUpdate = StateVerifyAfterBuyGold;
		}
	}
	
	
	/// <summary>
	/// Tells the store the current transaction is done, then advances the index; only this path and
	/// FaildNotCloseTransaction move the index.
	/// </summary>
	private void StatePendingTransactionFinish()
	{
		if (ingameStoreService == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionInGameStoreServiceNotFound;
			stateUpdate = null;
			return;
		}
		if (currentTransaction == null)
		{
			_result.state = ResultState.Finished;
			_result.code = AsyncRequestError.PendingTransactionCurrentTransactionIsNull;
			stateUpdate = null;
			return;
		}
		var request = new FinishPendingTransaction.Request();
		request.transactionIdentifier = currentTransaction.transactionIdentifier;
		stateUpdate = StatePendingTransactionFinishWait;
		ingameStoreService.FinishPendingTransaction(request, (FinishPendingTransaction.Response result, AsyncRequestError err) =>
		{
			if (err == AsyncRequestError.Success)
			{
				processTransactionIndex += 1;
				if (processTransactionIndex < transactions.Length)
				{
					stateUpdate = StateBuyGold;
				}
				else
				{
					_result.state = ResultState.Finished;
					// Reaching the end of the list reports Success only if no transaction failed
					// verification.
					if (faildProcessTransactionCount > 0)
					{
						_result.code = AsyncRequestError.PendingTransactionFaildTransactions;
					}
					else
					{
						_result.code = AsyncRequestError.Success;
					}
					stateUpdate = null;
				}
			}
			else
			{
				_result.state = ResultState.Finished;
				_result.code = err;
				stateUpdate = null;
			}
		});
	}

	private void StatePendingTransactionFinishWait()
	{
		
	}

	/// <summary>
	/// Plain wrapper around _stateUpdate; every state change goes through it.
	/// </summary>
	private StateUpdate stateUpdate
	{
		get
		{
			return _stateUpdate;
		}
		set
		{
			_stateUpdate = value;
		}
	}
	
	/// <summary>
	/// Returns null instead of throwing when the list is unset or the index is out of range.
	/// </summary>
	private GetPendingTransactions.Response.Transaction currentTransaction
	{
		get
		{
			if (transactions == null)
			{
				return null;
			}
			if (transactions.Length > processTransactionIndex)
			{
				return transactions[processTransactionIndex];
			}
			return null;
		}
	}
	
	/// <summary>
	/// Null when the global service or its store member is missing; states test for null before
	/// sending a request.
	/// </summary>
	private IInGameStoreService ingameStoreService
	{
		get
		{
			if(GARRIREXRacing.service != null && GARRIREXRacing.service.inGameStore != null)
			{
				return GARRIREXRacing.service.inGameStore;
			}
			return null;
		}
	}

	/// <summary>
	/// Null when the global service or its connection member is missing.
	/// </summary>
	private IBsConnectionService bsConnectionService
	{
		get
		{
			if(GARRIREXRacing.service != null && GARRIREXRacing.service.bsConnection != null)
			{
				return GARRIREXRacing.service.bsConnection;
			}
			return null;
		}
	}

	/// <summary>
	/// Drives the machine: one state method runs per frame, and null means idle.
	/// </summary>
	private void Update()
	{
		if (stateUpdate != null)
		{
			stateUpdate();
		}
	}
}
