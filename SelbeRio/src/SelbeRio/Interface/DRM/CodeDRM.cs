/*
 * Back end that confirms a stored key activation with the publisher's server. Initialize builds
 * the platform ID sources and sets supported when any of them yields an ID, and QuerySupport only
 * reports that flag. QueryPurchaseStatus reads the saved state from CodeDRMStorage, refreshes its
 * auth code and type from IDProvider, signs the query with HMAC-SHA512 keyed by the stored
 * activation key, and sends it through an HTTPLoader run on the given MonoBehaviour. The reply
 * handler records an activation in settings and storage, or sends one more request to move the
 * activation to a higher-order ID; otherwise it raises PurchaseStatusUpdated with the outcome.
 */
using UnityEngine;
using SelbeRio.Interface.DRM.Helpers;
using System;
using System.Collections.Generic;
using SelbeRio.Data;
using System.Text;
using System.Security.Cryptography;
using UnityEngine.Events;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

namespace SelbeRio.Interface.DRM
{
    public class CodeDRM : DRMBackEnd
    {
        /// <summary>
        /// Links each in-flight loader to the request data it was sent with; on success the handler
        /// looks this up to save the state.
        /// </summary>
        private readonly Dictionary<HTTPLoader, Activator.ActivationRequest> requests =
            new Dictionary<HTTPLoader, Activator.ActivationRequest>();

        private string packageName;
        private MonoBehaviour loaderHelper;
        private IPlatformID[] iders;
        private CodeDRMStorage storage;
        private ISettings settings;
        
        public override event UnityAction<bool> SuportStatusUpdated;
        public override event UnityAction<bool> PurchaseStatusUpdated;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loaderHelper">The object that ask for loads to be made (a MonoBehaviour object)</param>
        public CodeDRM(MonoBehaviour loaderHelper)
        {
            settings = SettingsFactory.Settings;
            packageName = ProductConfig.getInstance().PACKAGE_NAME;
            this.loaderHelper = loaderHelper;


            storage = new CodeDRMStorage();
        }

        public override void Initialize()
        {
            // IDProvider's ID sources are created here. Before this call its list is empty, so
            // getID throws and the highest-order lookups return nothing.
            supported = IDProvider.getInstance().createIDers();
        }

        public override void QueryPurchaseStatus()
        {
            //activate with previously used code
            //from storage always take as truth
            if (storage.getState().authType == CodeAuthType.NONE)
            {
                // No stored auth type means nothing has been activated, so false is reported
                // without sending a request.
                if (PurchaseStatusUpdated != null)
                {
                    PurchaseStatusUpdated(false);
                }
            }
            else
            {
                var currentState = storage.getState();
                string id = "";
                try
                {
                    // getID throws when no ID source matches the stored type, for example a state
                    // saved on another platform; that case is reported as not purchased.
                    id = IDProvider.getInstance().getID(currentState.authType);
                }
                catch
                {
                    if (PurchaseStatusUpdated != null)
                    {
                        PurchaseStatusUpdated(false);
                    }
                    return;
                }
                // Keeps the stored auth code in step with the device's current ID for that type.
                if (id != currentState.authCode)
                {
                    currentState.authCode = id;
                    storage.setState(currentState);
                }
                // If a higher-order source now yields an ID, the state moves to that source, so
                // the request goes out with the new type and ID.
                if (currentState.authType != IDProvider.getInstance().getHighestOrderType())
                {
                    currentState.authCode = IDProvider.getInstance().getHighestOrderID();
                    currentState.authType = IDProvider.getInstance().getHighestOrderType();
                    storage.setState(currentState);
                }

                // The same random value goes into both the query and the signed string.
                var random = Random.Range(0f, 1f);

                var parameters = "ID=" + currentState.ID
                                    + "&auth=" + UnityWebRequest.EscapeURL(currentState.authCode)
                                    + "&type=" + currentState.authType
                                    + "&package=" + packageName;

                // Concatenates ID, auth code, auth type name, package name and the random value,
                // in that order, as the text to sign.
                var verification = currentState.ID + currentState.authCode +
                                   currentState.authType + packageName + random;
                // Signed with the stored activation key, which does not itself appear in this
                // query.
                var verif = hmac512(verification, currentState.key);

                parameters += "&verif=" + verif + "&v2=true&r=" + random;

                var url = "http://publisher.example/scripts/android/check.php?" + parameters;

                // Carries the stored key, type and code so that a successful reply can be saved
                // back to storage.
                var requestInfo = new Activator.ActivationRequest(currentState.key, currentState.authType, currentState.authCode);
                var loader = new HTTPLoader(url);
                requests.Add(loader, requestInfo);
                loader.LoadComplete += Loader_LoadComplete;
                
                loaderHelper.StartCoroutine(loader.load());
            }
        }

        private void Loader_LoadComplete(HTTPLoader target, HTTPLoader.HTTPResult result)
        {
            // Starts as true, but every path that reaches the event sets it to false, except an
            // activated reply.
            bool activatedStatus = true;
            if (string.IsNullOrEmpty(result.error))
            {
                if (string.IsNullOrEmpty(result.error))
                {
                    var codeResult = JsonUtility.FromJson<ActivationResult>(result.content);
                    if (codeResult.error)
                    {
                        activatedStatus = false;
                    }
                    else
                    {
                        //activated
                        //save state
                        var requestInfo = requests[target];
                        // Marks the full version as owned and key-used in settings, then
                        // overwrites the stored state with the server-assigned ID and the
                        // request's key, type and code.
                        if (codeResult.activated)
                        {
                            settings.OwnsFullVersion = true;
                            settings.UsedKeyToActivate = true;
                            
                            var currentState = new CodeDRMState();
                            currentState.ID = codeResult.id.ToString();
                            currentState.authType = requestInfo.authType;
                            currentState.key = requestInfo.key;
                            currentState.authCode = requestInfo.auth;

                            storage.setState(currentState);
                        }
                        else
                        {
                            // The server reports that a higher-order ID is needed. An upgrade
                            // request is signed the same way as the check, using the stored ID and
                            // key but the current highest-order type and ID.
                            if (codeResult.metadata == "ACTIVATION_FAIL_LT_A_ID")
                            {
                                var currentState = storage.getState();
                                var newActivationRequestInfo =
                                    new Activator.ActivationRequest(requestInfo.key, IDProvider.getInstance().getHighestOrderType(),
                                        IDProvider.getInstance().getHighestOrderID());

                                var random = Random.Range(0f, 1f);
                                var parameters = "ID=" + currentState.ID
                                                       + "&auth=" + UnityWebRequest.EscapeURL(newActivationRequestInfo.auth)
                                                       + "&type=" + newActivationRequestInfo.authType
                                                       + "&package=" + packageName;

                                var verification = currentState.ID + newActivationRequestInfo.auth +
                                                   newActivationRequestInfo.authType +
                                                   packageName + random;

                                var verif = hmac512(verification, currentState.key);

                                parameters += "&verif=" + verif + "&v2=true&r=" + random;

                                var url = "http://publisher.example/scripts/android/upgradeToHigherOrder.php?" + parameters;

                                var loader = new HTTPLoader(url);
                                // Registers the earlier request info under the new loader and
                                // returns, so listeners are notified only when the upgrade reply
                                // comes back through this same handler.
                                requests.Add(loader, requestInfo);

                                loader.LoadComplete += Loader_LoadComplete;

                                loaderHelper.StartCoroutine(loader.load());
                                return;
                            }
                            else
                            {
                                activatedStatus = false;
                            }
                        }
                    }
                }     
            }
            else
            {
                activatedStatus = false;
            }

            if (PurchaseStatusUpdated != null)
            {
                PurchaseStatusUpdated(activatedStatus);
            }
        }

        public override void QuerySupport()
        {
            // Reports the flag set by Initialize, which is false until Initialize has found an ID.
            if (SuportStatusUpdated != null)
            {
                SuportStatusUpdated(supported);
            }
        }

        

        /// <summary>
        /// Returns the HMAC-SHA512 of the UTF-8 data under the UTF-8 key as 128 uppercase hex
        /// characters, two for each byte of the 64-byte hash.
        /// </summary>
        private string hmac512(string data, string key)
        {
            var encoding = Encoding.UTF8;
            using (var hmac = new HMACSHA512(encoding.GetBytes(key)))
            {
                // The return value of ComputeHash is ignored; the same bytes are read back through
                // Hash.
                hmac.ComputeHash(encoding.GetBytes(data));
                string hash = "";

                var s = hmac.Hash;
                for (int i = 0; i < s.Length; i++)
                {
                    hash += s[i].ToString("X2");
                }

                return hash;
            }
        }
    }
}
