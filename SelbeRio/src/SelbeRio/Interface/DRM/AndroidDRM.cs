/*
 * Android back end that reports neither support nor purchase. QuerySupport sets supported to false
 * and raises SuportStatusUpdated with false, and QueryPurchaseStatus raises PurchaseStatusUpdated
 * with false; Initialize does nothing.
 */
using SelbeRio.Interface.DRM.Helpers;
using UnityEngine;
using UnityEngine.Events;

namespace SelbeRio.Interface.DRM
{
    public class AndroidDRM : DRMBackEnd
    {
        public override event UnityAction<bool> SuportStatusUpdated;
        public override event UnityAction<bool> PurchaseStatusUpdated;
        
        public AndroidDRM()
        {
        }

        public override void Initialize()
        {

        }

        /// <summary>
        /// Clears purchased and notifies purchase listeners with false.
        /// </summary>
        private void HandlequeryInventoryFailedEvent(string obj)
        {
            purchased = false;
            if (PurchaseStatusUpdated != null) PurchaseStatusUpdated(purchased);
        }

        public override void QuerySupport()
        {
            supported = false;
            dispatchSupoortEvent();
        }

        public override void QueryPurchaseStatus()
        {
            if (PurchaseStatusUpdated != null) PurchaseStatusUpdated(false);
        }

        private void dispatchSupoortEvent()
        {
            if (SuportStatusUpdated != null) SuportStatusUpdated(false);
        }
    }
}
