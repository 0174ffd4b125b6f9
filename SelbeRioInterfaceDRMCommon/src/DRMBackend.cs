/*
 * Base for backends that report whether a check is supported and whether the product was
 * purchased. Callers subscribe to a status event and then call the matching query. The subclass
 * does the work in its protected Internal method and later calls a Dispatch method, which raises
 * the event with the current flag and the backend itself.
 */
using System;

namespace SelbeRio.Interface.DRM.Common
{
    public abstract class DRMBackend
    {
        public abstract bool ShouldBeUsed { get; }

        public bool Supported { get; protected set; } = false;
        public bool Purchased { get; protected set; } = false;

        /// <summary>
        /// These flags are set once any handler is added, and removal does not clear them.
        /// </summary>
        private bool HasPurchaseListener = false;
        private bool HasSupportListener = false;

        public delegate void DRMBackendListener(bool response, DRMBackend target); 
        /// <summary>
        /// Adding a handler here also records that a listener exists, which the query guard checks.
        /// </summary>
        public event DRMBackendListener SuportStatusUpdated
        {
            add {
                HasSupportListener = true;
                InternalSuportStatusUpdated += value;
            }

            remove => InternalSuportStatusUpdated -= value;
        }

        public event DRMBackendListener PurchaseStatusUpdated
        {
            add {
                HasPurchaseListener = true;
                InternalPurchaseStatusUpdated += value;
            }
            remove => InternalPurchaseStatusUpdated -= value;
        }

        private event DRMBackendListener InternalSuportStatusUpdated;
        private event DRMBackendListener InternalPurchaseStatusUpdated;

        public abstract void Initialize(object param = null);

        public virtual void QueryPurchaseStatus()
        {
            // A result could arrive before any handler exists, so the query throws instead of
            // running.
            if (!HasPurchaseListener)
            {
                throw new Exception("Do not query purhcase status before adding a listener for it, result might come back before you can add it!");
            }
            InternalQueryPurchaseStatus();
        }

        protected abstract void InternalQueryPurchaseStatus();

        public virtual void QuerySupport()
        {
            if (!HasSupportListener)
            {
                throw new Exception("Do not query purhcase status before adding a listener for it, result might come back before you can add it!");
            }
            InternalQuerySupport();
        }

        protected abstract void InternalQuerySupport();

        public abstract void CleanUp();

        /// <summary>
        /// Subclasses call this after setting Supported. With no handlers, the null-conditional
        /// makes it a no-op.
        /// </summary>
        protected virtual void DispatchSupport()
        {
            InternalSuportStatusUpdated?.Invoke(Supported, this);
        }

        /// <summary>
        /// This passes Purchased as it stands at call time.
        /// </summary>
        protected virtual void DispatchPurchased()
        {
            InternalPurchaseStatusUpdated?.Invoke(Purchased, this);
        }
    }
}
