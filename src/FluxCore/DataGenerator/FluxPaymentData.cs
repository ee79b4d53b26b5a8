using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Saved section "Payment": total paid, time of the last payment, orders still waiting and how
    /// often each package was bought.
    /// </summary>
    public class FluxPaymentData : SerializableData
    {
        public int TotalPayment;
        public int LastPaymentTime;
        public Dictionary<string, FluxPaymentWaitingOrderData> PaymentWaitingOrders = new Dictionary<string, FluxPaymentWaitingOrderData>();
        public Dictionary<string, int> PackageBuyCounts = new Dictionary<string, int>();
    }

    /// <summary>
    /// A store order not settled yet.
    /// </summary>
    public class FluxPaymentWaitingOrderData
    {
        public int OrderId;
        public int Status;

        public FluxPaymentWaitingOrderData(int orderId, int status)
        {
            OrderId = orderId;
            Status = status;
        }
    }
}
