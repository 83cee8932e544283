/*
 * Static wrapper that queues an action onto the UI thread through Device.BeginInvokeOnMainThread.
 */
using System;

using Zalvaren.App.View.Core;
using Xamarin.Forms;

namespace JalvaVio.App.View.Core {
    public class ThreadHelper {

        public static void BeginInvokeOnMainThread (Action action) {
            Device.BeginInvokeOnMainThread(action);
        }

    }

}
