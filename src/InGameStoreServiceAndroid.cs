/*
 * Adapts the store service interface to the Google in-app billing plugin by turning each request
 * into a worker object and running those workers one at a time. Requests made before billing setup
 * reports back are queued. Once billing is reported supported, the head worker subscribes to the
 * plugin's static events and starts, and Update retires finished workers and starts the next. If
 * billing is reported unsupported, every queued worker and each later request fails at once with a
 * billing-not-supported error. A worker delivers its result by calling its callback through Done.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InGameStoreServiceAndroid : MonoBehaviour , IInGameStoreService
{
    public class Receipt
    {
        public string data_signature;
        public string purchase_data;
    }

    protected class InitContext
    {
        public bool isInitialized;
        public bool isBillingSupported;
    }

    /// <summary>
    /// Base for one request: Start issues the plugin call, the virtual hooks turn plugin events
    /// into a response, and Done hands that response to the callback and marks the worker finished.
    /// OnEnable and OnDisable must be called in pairs, because the plugin events are static and a
    /// handler left subscribed keeps receiving them.
    /// </summary>
    protected abstract class Worker<Request, Response> : IWorker
    {
        protected Request request;
        protected AsyncCallback<Response> callback;
        /// <summary>
        /// Set only by Done; once true, the event wrappers below drop incoming events and
        /// BillingNotSupportDisable does nothing.
        /// </summary>
        private bool done = false;
        public abstract void Start();

        public Worker(Request request ,AsyncCallback<Response> callback)
        {
            this.request = request;
            this.callback = callback;
        }
        public virtual void Update()
        {
        }

        public bool IsDone()
        {
            return done;
        }

        /// <summary>
        /// Subscribes the private wrappers. The service calls this only for the worker at the head
        /// of the queue, so plugin events reach one worker at a time.
        /// </summary>
        public void OnEnable()
        {
            GoogleIABManager.billingSupportedEvent += billingSupportedEventInternal;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEventInternal;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEventInternal;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEventInternal;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEventInternal;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEventInternal;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEventInternal;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEventInternal;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEventInternal;
        }

        /// <summary>
        /// Must mirror OnEnable exactly. The service calls it before removing a finished worker so
        /// the next head becomes the only subscriber.
        /// </summary>
        public void OnDisable()
        {
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEventInternal;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEventInternal;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEventInternal;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEventInternal;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEventInternal;
            GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEventInternal;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEventInternal;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEventInternal;
            GoogleIABManager.billingSupportedEvent -= billingSupportedEventInternal;
        }

        /// <summary>
        /// Fails a worker that has not finished yet, with the billing-not-supported error and the
        /// response type's default value.
        /// </summary>
        public void BillingNotSupportDisable()
        {
            if(!IsDone()){
                Done(
                    AsyncRequestError.InGameStoreRestoreBillingNotSupported,
                    default(Response)
                );
            }
        }

        /// <summary>
        /// The callback may be null. done is set only after the callback returns, so a callback
        /// that throws leaves the worker unfinished.
        /// </summary>
        protected void Done(AsyncRequestError err, Response response)
        {
            if(callback!=null)
            {
                callback(response, err);
            }
            done = true;
        }

        /// <summary>
        /// Hooks for subclasses. The defaults ignore the event, so a worker reacts only to the
        /// events it overrides.
        /// </summary>
        protected virtual void billingSupportedEvent()
        {
        }
        protected virtual void billingNotSupportedEvent(string error)
        {
        }
        protected virtual void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
        }
        protected virtual void queryInventoryFailedEvent(string error)
        {
        }
        protected virtual void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
        {
        }
        protected virtual void purchaseSucceededEvent(GooglePurchase purchase)
        {
        }
        protected virtual void purchaseFailedEvent(string message, int response)
        {
        }
        protected virtual void consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
        }
        protected virtual void consumePurchaseFailedEvent(string error)
        {
        }

        /// <summary>
        /// Each wrapper forwards only while the worker is unfinished. An event that arrives after
        /// Done, but before Update unsubscribes the worker, is dropped.
        /// </summary>
        private void billingSupportedEventInternal()
        {
            if(!IsDone())
                billingSupportedEvent();
        }
        private void billingNotSupportedEventInternal(string error)
        {
            if(!IsDone())
                billingNotSupportedEvent(error);
        }
        private void queryInventorySucceededEventInternal(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if(!IsDone())
                queryInventorySucceededEvent(purchases, skus);
        }
        private void queryInventoryFailedEventInternal(string error)
        {
            if(!IsDone())
                queryInventoryFailedEvent(error);
        }
        private void purchaseCompleteAwaitingVerificationEventInternal(string purchaseData, string signature)
        {
            if(!IsDone())
                purchaseCompleteAwaitingVerificationEvent(purchaseData, signature);
        }
        private void purchaseSucceededEventInternal(GooglePurchase purchase)
        {
            if(!IsDone())
                purchaseSucceededEvent(purchase);
        }
        private void purchaseFailedEventInternal(string message, int response)
        {
            if(!IsDone())
                purchaseFailedEvent(message, response);
        }
        private void consumePurchaseSucceededEventInternal(GooglePurchase purchase)
        {
            if(!IsDone())
                consumePurchaseSucceededEvent(purchase);
        }
        private void consumePurchaseFailedEventInternal(string error)
        {
            if(!IsDone())
                consumePurchaseFailedEvent(error);
        }
    }

    /// <summary>
    /// Lists the purchases owned for the requested products, pairing each with price data from the
    /// same inventory query.
    /// </summary>
    protected class GetPendingTransactionsWorker : Worker<InGameStore.Protocol.GetPendingTransactions.Request, InGameStore.Protocol.GetPendingTransactions.Response>
    {
        public GetPendingTransactionsWorker(
            InGameStore.Protocol.GetPendingTransactions.Request r ,
            AsyncCallback<InGameStore.Protocol.GetPendingTransactions.Response> c
        ) : base (r,c) {}

        public override void Start()
        {
            // Completion comes from the inventory success or failure hook below; this worker does
            // nothing in Update.
            GoogleIAB.queryInventory(request.productId);
        }

        protected override void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            InGameStore.Protocol.GetPendingTransactions.Response response = new InGameStore.Protocol.GetPendingTransactions.Response();
            // One transaction per purchase, in the order the plugin returned them. An empty
            // purchase list gives an empty array and still reports success.
            response.transactions = new InGameStore.Protocol.GetPendingTransactions.Response.Transaction[purchases.Count];
            for(int i=0;i < response.transactions.Length;i++)
            {
                InGameStore.Protocol.GetPendingTransactions.Response.Transaction transaction = new InGameStore.Protocol.GetPendingTransactions.Response.Transaction();
                GooglePurchase purchase = purchases[i];
                transaction.productIdentifier = purchase.productId;
                // The raw purchase JSON and its signature are passed through unchanged as the two
                // receipt fields.
                transaction.transactionReceipt = purchase.originalJson;
                transaction.transactionReceipt2 = purchase.signature;
                // Every SKU is scanned, so if several share the product id the last one wins. With
                // no match, currency and unitPrice keep their defaults.
                foreach(GoogleSkuInfo sku in skus){
                    if(sku.productId == purchase.productId){
                        // Micros are converted to units in double before narrowing to float; for
                        // example, 1990000 micros becomes 1.99.
                        double priceInDouble = (double)sku.priceAmountMicros/1000000;
                        transaction.currency = sku.priceCurrencyCode;
                        transaction.unitPrice = (float)priceInDouble;
                    }
                }
                response.transactions[i] = transaction;
            }
            Done(AsyncRequestError.Success,response);
        }

        protected override void queryInventoryFailedEvent(string error)
        {
            InGameStore.Protocol.GetPendingTransactions.Response response = new InGameStore.Protocol.GetPendingTransactions.Response();
            // The plugin's error text is carried in the response along with the product-data
            // failure code.
            response.errorMessage = error;
            Done(AsyncRequestError.InGameStoreRequestProductDataFaild,response);
        }
    }

    /// <summary>
    /// Start completes at once with NotSupportPlatform and an empty response, and the service's
    /// Update retires the worker on a later frame.
    /// </summary>
    protected class RestoreComplatedTransactionsWorker : Worker<InGameStore.Protocol.RestoreComplatedTransactions.Request, InGameStore.Protocol.RestoreComplatedTransactions.Response>
    {
        public RestoreComplatedTransactionsWorker(
            InGameStore.Protocol.RestoreComplatedTransactions.Request r,
            AsyncCallback<InGameStore.Protocol.RestoreComplatedTransactions.Response> c
        ) : base (r,c) {}

        public override void Start()
        {
            InGameStore.Protocol.RestoreComplatedTransactions.Response response = new InGameStore.Protocol.RestoreComplatedTransactions.Response();
            Done(AsyncRequestError.NotSupportPlatform,response);
        }
    }

    /// <summary>
    /// Takes the service's shared InitContext instance as its request, so it sees flags that are
    /// set after it was queued.
    /// </summary>
    protected class CanMakePaymentsWorker : Worker<InitContext, InGameStore.Protocol.CanMakePayments.Response>
    {
        public CanMakePaymentsWorker(
            InitContext r,
            AsyncCallback<InGameStore.Protocol.CanMakePayments.Response> c
        ) : base (r,c) {}

        public override void Start()
        {
        }

        /// <summary>
        /// The service calls Update only for the head worker and only once billing is reported
        /// supported. This therefore completes on its first Update with canMakePayments true. When
        /// billing is unsupported, the service fails the worker through BillingNotSupportDisable
        /// instead.
        /// </summary>
        public override void Update()
        {
            if(request.isInitialized)
            {
                InGameStore.Protocol.CanMakePayments.Response response = new InGameStore.Protocol.CanMakePayments.Response();
                response.canMakePayments = request.isBillingSupported;
                Done(AsyncRequestError.Success,response);
            }
        }
    }

    protected class RequestProductDataWorker : Worker<InGameStore.Protocol.RequestProductData.Request, InGameStore.Protocol.RequestProductData.Response>
    {
        /// <summary>
        /// Keeps the raw SKU list; the service copies it into lastGetProductList when it retires
        /// this worker.
        /// </summary>
        public List<GoogleSkuInfo> rowResult;

        public RequestProductDataWorker(
            InGameStore.Protocol.RequestProductData.Request r,
            AsyncCallback<InGameStore.Protocol.RequestProductData.Response> c
        ) : base (r,c) {}

        public override void Start()
        {
            GoogleIAB.queryInventory(request.productId);
        }

        protected override void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            rowResult = skus;
            InGameStore.Protocol.RequestProductData.Response response = new InGameStore.Protocol.RequestProductData.Response();
            // Products follow the SKU order from the plugin, and formattedPrice takes the SKU's
            // price field as is.
            response.products = new InGameStore.Protocol.RequestProductData.Response.Product[skus.Count];
            for(int i=0;i < response.products.Length;i++)
            {
                InGameStore.Protocol.RequestProductData.Response.Product product = new InGameStore.Protocol.RequestProductData.Response.Product();
                GoogleSkuInfo sku = skus[i];
                product.productIdentifier = sku.productId;
                product.title = sku.title;
                product.description = sku.description;
                product.formattedPrice = sku.price;
                response.products[i] = product;
            }
            Done(AsyncRequestError.Success,response);
        }

        protected override void queryInventoryFailedEvent(string error)
        {
            InGameStore.Protocol.RequestProductData.Response response = new InGameStore.Protocol.RequestProductData.Response();
            // Unlike the pending-transactions worker, this one does not copy the error text into
            // the response.
            Done(AsyncRequestError.InGameStoreRequestProductDataFaild,response);
        }
    }

    /// <summary>
    /// A purchase runs in two steps. An inventory query for the single product caches its SKU
    /// details, then the next Update issues the purchase. The purchase result hooks build the
    /// response, using price data from the cached SKU.
    /// </summary>
    protected class PurchaseProductWorker : Worker<InGameStore.Protocol.PurchaseProduct.Request, InGameStore.Protocol.PurchaseProduct.Response>
    {
        private GoogleSkuInfo product;
        /// <summary>
        /// Set by the inventory success hook and cleared right after the purchase call, so one
        /// successful query issues one purchase.
        /// </summary>
        private bool purchaseProductReady;
        public PurchaseProductWorker(
            InGameStore.Protocol.PurchaseProduct.Request r,
            AsyncCallback<InGameStore.Protocol.PurchaseProduct.Response> c
        ) : base (r,c)
        {
        }

        public override void Start()
        {
            GoogleIAB.queryInventory(new string[]{request.productIdentifier});
        }

        protected override void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            // An empty SKU list still lets the purchase go ahead; only the price fields in the
            // response are left unset.
            if(skus.Count>0){
                product = skus[0];
            }
            purchaseProductReady = true;
        }

        protected override void queryInventoryFailedEvent(string error)
        {
            InGameStore.Protocol.PurchaseProduct.Response response = new InGameStore.Protocol.PurchaseProduct.Response();
            response.errorMessage = error;
            Done(AsyncRequestError.InGameStoreRequestPurchaseFailed,response);
        }

        public override void Update()
        {
            if(purchaseProductReady)
            {
                // A null payload is sent as an empty string.
                String payload = request.payload==null? string.Empty:request.payload;
                GoogleIAB.purchaseProduct(request.productIdentifier, payload);
                purchaseProductReady = false;
            }
        }

        /// <summary>
        /// Ignored: the worker completes only through purchaseSucceededEvent, purchaseFailedEvent
        /// or a failed inventory query.
        /// </summary>
        protected override void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
        {
        }

        protected override void purchaseSucceededEvent(GooglePurchase purchase)
        {
            InGameStore.Protocol.PurchaseProduct.Response response = new InGameStore.Protocol.PurchaseProduct.Response();
            // Any state other than Purchased is reported as a Cancel status with a Success error
            // code, not as a failure.
            if(purchase.purchaseState != GooglePurchase.GooglePurchaseState.Purchased)
            {
                response.status = InGameStore.Protocol.PurchaseProduct.Response.Status.Cancel;
                Done(AsyncRequestError.Success,response);
            }
            else
            {
                response.status = InGameStore.Protocol.PurchaseProduct.Response.Status.Ok;
                response.productIdentifier = purchase.productId;
                response.transactionReceipt = purchase.originalJson;
                response.transactionReceipt2 = purchase.signature;
                // Price fields are filled only if the cached SKU has the same product id as the
                // purchase, using the same micros conversion as the pending-transactions worker.
                // Any exception there is swallowed and the purchase still reports success.
                if(product != null)
                {
                    try{
                        if(product.productId == purchase.productId){
                            double priceInDouble = (double)product.priceAmountMicros/1000000;
                            response.currency = product.priceCurrencyCode;
                            response.unitPrice = (float)priceInDouble;
                        }
                    }
                    catch(Exception){}
                }
                Done(AsyncRequestError.Success,response);
            }
        }

        /// <summary>
        /// Only the message is passed on; the plugin's numeric response code is not.
        /// </summary>
        protected override void purchaseFailedEvent(string message, int response)
        {
            InGameStore.Protocol.PurchaseProduct.Response gameStoreResponse = new InGameStore.Protocol.PurchaseProduct.Response();
            gameStoreResponse.errorMessage = message;
            Done(AsyncRequestError.InGameStoreRequestPurchaseFailed,gameStoreResponse);
        }
    }

    /// <summary>
    /// Finishes a transaction by consuming the purchase named by transactionIdentifier; the consume
    /// hooks complete the worker.
    /// </summary>
    protected class FinishPendingTransactionWorker : Worker<InGameStore.Protocol.FinishPendingTransaction.Request, InGameStore.Protocol.FinishPendingTransaction.Response>
    {
        public FinishPendingTransactionWorker(
            InGameStore.Protocol.FinishPendingTransaction.Request r,
            AsyncCallback<InGameStore.Protocol.FinishPendingTransaction.Response> c
        ) : base (r,c) {}

        public override void Start()
        {
            GoogleIAB.consumeProduct(request.transactionIdentifier);
        }

        protected override void consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
            InGameStore.Protocol.FinishPendingTransaction.Response response = new InGameStore.Protocol.FinishPendingTransaction.Response();
            Done(AsyncRequestError.Success,response);
        }

        protected override void consumePurchaseFailedEvent(string error)
        {
            InGameStore.Protocol.FinishPendingTransaction.Response response = new InGameStore.Protocol.FinishPendingTransaction.Response();
            Done(AsyncRequestError.Success, response);
        }
    }

    /// <summary>
    /// The service's view of a worker, which lets workerList hold workers of any request and
    /// response type.
    /// </summary>
    public interface IWorker
    {
        void Start();
        void Update();
        bool IsDone();
        void OnEnable();
        void OnDisable();
        void BillingNotSupportDisable();
    }

    /// <summary>
    /// Raw SKU list from the most recently retired product-data request. It is overwritten each
    /// time one is retired, and becomes null if that request failed, since rowResult is set only on
    /// success.
    /// </summary>
    private List<GoogleSkuInfo> lastGetProductList;
    /// <summary>
    /// First-in, first-out queue; only the element at index 0 is subscribed to plugin events and
    /// started.
    /// </summary>
    private List<IWorker> workerList = new List<IWorker>();

    /// <summary>
    /// Filled by the billing setup events: isInitialized becomes true on either result, and
    /// isBillingSupported records which result arrived.
    /// </summary>
    private InitContext initContext = new InitContext();

    void IInGameStoreService.GetPendingTransactions(
        InGameStore.Protocol.GetPendingTransactions.Request req,
        AsyncCallback<InGameStore.Protocol.GetPendingTransactions.Response> callback
    )
    {
        AddWorker(new GetPendingTransactionsWorker(req, callback));
    }

    void IInGameStoreService.RestoreComplatedTransactions(
        InGameStore.Protocol.RestoreComplatedTransactions.Request req,
        AsyncCallback<InGameStore.Protocol.RestoreComplatedTransactions.Response> callback
    )
    {
        AddWorker(new RestoreComplatedTransactionsWorker(req, callback));
    }

    void IInGameStoreService.CanMakePayments(
        InGameStore.Protocol.CanMakePayments.Request req,
        AsyncCallback<InGameStore.Protocol.CanMakePayments.Response> callback
    )
    {
        //可以調用android(playstore)的api取得購買狀態
        //但需要很多複雜的callback流程
        //result stored 
        AddWorker(new CanMakePaymentsWorker(initContext, callback));
    }

    void IInGameStoreService.RequestProductData(
        InGameStore.Protocol.RequestProductData.Request req,
        AsyncCallback<InGameStore.Protocol.RequestProductData.Response> callback
    )
    {
        AddWorker(new RequestProductDataWorker(req, callback));
    }

    void IInGameStoreService.PurchaseProduct(
        InGameStore.Protocol.PurchaseProduct.Request req,
        AsyncCallback<InGameStore.Protocol.PurchaseProduct.Response> callback
    )
    {
        PurchaseProductWorker worker = new PurchaseProductWorker(req, callback);
        AddWorker(worker);
    }

    void IInGameStoreService.FinishPendingTransaction(
        InGameStore.Protocol.FinishPendingTransaction.Request req,
        AsyncCallback<InGameStore.Protocol.FinishPendingTransaction.Response> callback
    )
    {
        FinishPendingTransactionWorker worker = new FinishPendingTransactionWorker(req, callback);
        AddWorker(worker);
    }

    /// <summary>
    /// Subscribes the service's own handlers before init, so the billing setup result is not
    /// missed. Automatic signature verification is switched off; the raw JSON and signature reach
    /// callers through the receipt fields.
    /// </summary>
    void Awake()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;

        string key = string.Empty;
        GoogleIAB.setAutoVerifySignatures(false);
        GoogleIAB.init(key);
    }

    /// <summary>
    /// Only the head worker can be subscribed, so only it is disabled. Resetting isInitialized
    /// makes later AddWorker calls queue instead of run.
    /// </summary>
    void OnDestroy()
    {
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;

        if(workerList.Count>0)
        {
            workerList[0].OnDisable();
        }
        GoogleIAB.unbindService();
        initContext.isInitialized = false;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Update()
    {
        // Nothing runs until billing is reported supported; requests added earlier wait in the
        // queue.
        if(initContext.isInitialized && initContext.isBillingSupported && workerList.Count>0)
        {
            IWorker worker = workerList[0];
            if(worker.IsDone())
            {
                // This is an exact type match, so a subclass of RequestProductDataWorker would not
                // be picked up.
                if(typeof(RequestProductDataWorker) == worker.GetType())
                {
                    lastGetProductList = ((RequestProductDataWorker)worker).rowResult;
                }
                // Unsubscribes before removal so the next head is the only worker receiving plugin
                // events; the next worker starts in the same frame.
                worker.OnDisable();
                workerList.Remove(worker);
                if(workerList.Count!=0)
                {
                    worker = workerList[0];
                    worker.OnEnable();
                    worker.Start();
                }
            }
            else
            {
                // Lets workers that wait on state rather than on events make progress, such as the
                // payments check and the deferred purchase call.
                worker.Update();
            }
        }
    }
    
    /// <summary>
    /// Starts the head of whatever was queued before setup finished; the rest start one by one from
    /// Update.
    /// </summary>
    private void billingSupportedEvent()
    {
        initContext.isInitialized = true;
        initContext.isBillingSupported = true;
        if(workerList.Count!=0){
            workerList[0].OnEnable();
            workerList[0].Start();
        }
    }
    
    /// <summary>
    /// Every queued worker fails with the billing-not-supported error, and the queue is emptied, so
    /// nothing is left to run.
    /// </summary>
    private void billingNotSupportedEvent(string error)
    {
        initContext.isInitialized = true;
        initContext.isBillingSupported = false;
        foreach(var worker in workerList)
        {
            worker.BillingNotSupportDisable();
        }
        workerList.Clear();
        
    }
    
    /// <summary>
    /// The service's own handlers do no work on results; responses are built by the head worker's
    /// hooks.
    /// </summary>
    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        foreach (GoogleSkuInfo sku in skus)
        {
        }

        foreach (GooglePurchase purchase in purchases)
        {
        }
    }
    
    private void queryInventoryFailedEvent(string error)
    {
    }

    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
    }

    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
    }

    private void purchaseFailedEvent(string message, int response)
    {
    }

    private void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
    }

    private void consumePurchaseFailedEvent(string error)
    {
    }

    /// <summary>
    /// Before setup reports back, every request is queued. After a supported result, a request
    /// starts at once only when the queue is empty; otherwise Update starts it later. After an
    /// unsupported result, the request fails immediately and is never queued. Start runs before the
    /// worker is added, so a worker that finishes inside Start, like the restore worker, is still
    /// added and then retired by Update.
    /// </summary>
    private void AddWorker(IWorker worker)
    {
        if (initContext.isInitialized)
        {
            if (initContext.isBillingSupported)
            {
                if (workerList.Count == 0)
                {
                    worker.OnEnable();
                    worker.Start();
                }
                workerList.Add(worker);
            }
            else
            {
                worker.BillingNotSupportDisable();
            }
        }
        else
        {
            workerList.Add(worker);
        }
    }
}
