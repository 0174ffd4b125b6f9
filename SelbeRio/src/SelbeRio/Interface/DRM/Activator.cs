/*
 * Sends a key activation request to the publisher's server and turns the JSON reply into one of
 * four statuses. Activate(key) pairs the key with the highest-order platform ID from IDProvider,
 * builds a query string and starts an HTTPLoader coroutine on the MonoBehaviour given to the
 * constructor. Each loader is kept in requests so that the completion handler can pass the request
 * it came from to ActivationStatusChanged listeners. The last key, result and status stay in
 * public fields for later reads. When no platform ID is available, no network call is made and the
 * handler runs at once with an error result.
 */
using System.Collections.Generic;
using SelbeRio.Data;
using UnityEngine;
using SelbeRio.Interface.DRM.Helpers;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace SelbeRio.Interface.DRM
{
    public class Activator
    {
        public string lastUsedKey;
        public CodeAuthType lastAuthType;
        public ActivationResult lastResult;
        /// <summary>
        /// Starts as ERROR, so a read before any reply reports the error state.
        /// </summary>
        public Status lastStatus = Status.ERROR;
        
        public event UnityAction<Status, Activator, ActivationRequest> ActivationStatusChanged;
        
        /// <summary>
        /// Maps each started loader to the request it carries. Entries are only added here, and the
        /// lookup in Loader_LoadComplete needs the entry to exist before the handler runs.
        /// </summary>
        private readonly Dictionary<HTTPLoader, ActivationRequest> requests =
            new Dictionary<HTTPLoader, ActivationRequest>();

        /// <summary>
        /// Takes the segment after the last dot of the package name; for example, "a.b.game" gives
        /// "game", and a name with no dots comes back whole.
        /// </summary>
        private string getSoftMinorId()
        {
            return packageName.Split('.')[packageName.Split('.').Length - 1];
        }

        private readonly string packageName;
        private readonly MonoBehaviour loaderHelper;
        private string activationMeta = "";

        /// <summary>
        /// The MonoBehaviour is used only to run loader coroutines, so it must stay active while
        /// requests are pending.
        /// </summary>
        public Activator(MonoBehaviour loaderHelper)
        {
            packageName = ProductConfig.getInstance().PACKAGE_NAME;
            this.loaderHelper = loaderHelper;
        }

        public void Activate(string key)
        {
            lastUsedKey = key;
            var activationRequest =
                new ActivationRequest(key, IDProvider.getInstance().getHighestOrderType(),
                    IDProvider.getInstance().getHighestOrderID());

            Activate(activationRequest);
        }

        private void Activate(ActivationRequest request)
        {
            var parameters = "key=" + request.key
                                    + "&auth=" + UnityWebRequest.EscapeURL(request.auth)
                                    + "&type=" + request.authType
                                    + "&package=" + packageName;
 
            // Appends a random value between 0 and 1, so that each request URL differs.
            parameters += "&v2=true&r=" + Random.Range(0f, 1f);

            var url = "http://publisher.example/scripts/android/activate.php?" + parameters;
            // Logs only the part before '?', which keeps the key and ID parameters out of the log.
            Debug.Log(url.Split('?')[0]);
            var loader = new HTTPLoader(url);
            // NONE means IDProvider found no non-empty ID, and in that case no request is sent.
            if (request.authType != CodeAuthType.NONE)
            {
                requests.Add(loader, request);
                loader.LoadComplete += Loader_LoadComplete;
                
                loaderHelper.StartCoroutine(loader.load());
            }
            else
            {
                requests.Add(loader, request);
                // The error text is non-empty, so the handler sets ERROR and notifies listeners
                // synchronously, before Activate returns.
                var result = new HTTPLoader.HTTPResult("", "BAD METHOD",null);
                Loader_LoadComplete(loader, result);
            }
        }

        private void Loader_LoadComplete(HTTPLoader loader, HTTPLoader.HTTPResult result)
        {
            if (string.IsNullOrEmpty(result.error))
            {
                lastResult = JsonUtility.FromJson<ActivationResult>(result.content);
                if (lastResult.error)
                {
                    lastStatus = Status.ERROR;
                }
                else
                {
                    if (lastResult.activated)
                    {
                        lastStatus = Status.ACTIVATED;
                    }
                    else
                    {
                        // A reply that is not activated and carries this metadata maps to RELOAD;
                        // any other reply that is not activated maps to DEMO.
                        if (lastResult.metadata == "ACTIVATION_FAIL_LT_A_ID")
                        {
                            lastStatus = Status.RELOAD;
                        }
                        else
                        {
                            lastStatus = Status.DEMO;
                        }
                    }
                }
            }
            else
            {
                lastStatus = Status.ERROR;
            }

            if (ActivationStatusChanged != null)
            {
                // The lookup throws if the loader was not registered; both branches of Activate
                // add it before the handler can run.
                ActivationStatusChanged(lastStatus, this, requests[loader]);
            }
        }

        public string getMeta()
        {
            if (!string.IsNullOrEmpty(activationMeta))
            {
                return activationMeta;
            }
            
            // Built once and then cached; for example, type HW_ID, ID "x" and package "a.b.game"
            // give "HW_ID(x,game". Because the cache test checks for emptiness, an empty result
            // would be rebuilt on each call.
            activationMeta = IDProvider.getInstance().getHighestOrderType() + "("+ IDProvider.getInstance().getHighestOrderID() + "," + getSoftMinorId();
            return activationMeta;
        }

        /// <summary>
        /// Carries the key together with the auth type and ID it was tied to; CodeDRM reuses this
        /// struct for its own requests.
        /// </summary>
        public struct ActivationRequest
        {
            public string key;
            public CodeAuthType authType;
            public string auth;

            public ActivationRequest(string key, CodeAuthType authType, string auth)
            {
                this.key = key;
                this.authType = authType;
                this.auth = auth;
            }
        }

        /// <summary>
        /// RELOAD is set when the server reports ACTIVATION_FAIL_LT_A_ID, and DEMO for any other
        /// reply that is not an error and not activated.
        /// </summary>
        public enum Status
        {
            ACTIVATED, DEMO, RELOAD, ERROR
        }
    }
}
