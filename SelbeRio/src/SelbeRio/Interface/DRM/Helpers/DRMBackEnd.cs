/*
 * Common contract for licensing back ends: call Initialize, then query support and purchase
 * status, with results delivered through the two events rather than as return values.
 */
using System;
using UnityEngine.Events;

namespace SelbeRio.Interface.DRM.Helpers
{
    [Serializable]
    public abstract class DRMBackEnd
    {
        public bool supported = false;
        public bool purchased;
        
        public abstract event UnityAction<bool> SuportStatusUpdated;
        public abstract event UnityAction<bool> PurchaseStatusUpdated;
        public abstract void Initialize();
        public abstract void QuerySupport();
        public abstract void QueryPurchaseStatus();
    }
}
