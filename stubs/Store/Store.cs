// Stand-in for the store billing service (the in-app purchasing plugin and its listener component).
// A purchase or restore answers on the next frame to every active, enabled IAPListener. Nothing is
// ever paid: the answer is a failure, unless a test itself marked the product owned with
// Store.StandInMarkOwned (then purchase and restore answer success). Reset forgets owned products.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

namespace StandIn.Store
{
    public class IAPListener : MonoBehaviour
    {
        public UnityEvent onPurchaseComplete = new UnityEvent();
        public UnityEvent onPurchaseFailed = new UnityEvent();
    }

    public static class Store
    {
        static readonly HashSet<string> owned = new HashSet<string>();

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Resetting += () => owned.Clear();
        }

        // For tests only: the product counts as bought from now on.
        public static void StandInMarkOwned(string productId)
        {
            owned.Add(productId);
        }

        public static void Purchase(string productId)
        {
            bool paid = owned.Contains(productId);
            Debug.Log("Store: purchase of " + productId + (paid ? " succeeded" : " failed (not paid)"));
            Answer(paid);
        }

        // Succeeds when some product is owned.
        public static void Restore()
        {
            bool paid = owned.Count > 0;
            Debug.Log("Store: restore " + (paid ? "found purchases" : "found nothing"));
            Answer(paid);
        }

        static void Answer(bool success)
        {
            StandIn.Engine.Later(() =>
            {
                List<IAPListener> listeners = StandIn.Engine.Objects
                    .Select(o => o.GetComponent<IAPListener>())
                    .Where(l => l != null && l.isActiveAndEnabled)
                    .ToList();
                foreach (IAPListener l in listeners)
                {
                    if (success) l.onPurchaseComplete.Invoke();
                    else l.onPurchaseFailed.Invoke();
                }
            });
        }
    }
}
