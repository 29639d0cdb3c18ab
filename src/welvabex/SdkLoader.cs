/*
 * Connects a native library named welvabex to the app thread. Native code asks for app-thread work
 * through a registered callback, which passes the native dispatch entry point to LyThread.post.
 * init fixes the order: LyThread first, then callback registration, then native init, then
 * LyCrash.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using AOT;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

namespace welvabex
{
    public class SdkLoader
    {
        private delegate void RequestAppThreadFunc();

        static private Action appThreadAction;
        static private RequestAppThreadFunc cRequestAppThreadFunc;
        [DllImport("welvabex", EntryPoint = "Welvabex_SdkLoader_init")]
        private static extern void Welvabex_SdkLoader_init();
        [DllImport("welvabex", EntryPoint = "Welvabex_SdkLoader_setRequestAppThreadFunc")]
        private static extern void Welvabex_SdkLoader_setRequestAppThreadFunc(RequestAppThreadFunc requestAppThreadFunc);
        [DllImport("welvabex", EntryPoint = "Welvabex_SdkLoader_dispatchAppThread")]
        private static extern void Welvabex_SdkLoader_dispatchAppThread();
        [DllImport("welvabex", EntryPoint = "Welvabex_SdkLoader_addSearchPath")]
        private static extern void Welvabex_SdkLoader_addSearchPath(string path);

        /// <summary>
        /// The attribute lets this static method be called back from native code under
        /// ahead-of-time compilation. It hands dispatch to LyThread.post instead of running it on
        /// the thread that made the request.
        /// </summary>
        [MonoPInvokeCallback(typeof(RequestAppThreadFunc))]
        static private void CRequestAppThreadFunc()
        {
            LyThread.post(Welvabex_SdkLoader_dispatchAppThread);
        }

        static public void init()
        {
            // Must precede native init, since the callback posts to LyThread and may fire during
            // Welvabex_SdkLoader_init.
            LyThread.init();
            // Registered before native init so requests made during init have a handler. The field
            // keeps the delegate alive for as long as native code may call it.
            cRequestAppThreadFunc = CRequestAppThreadFunc;
            Welvabex_SdkLoader_setRequestAppThreadFunc(cRequestAppThreadFunc);
            Welvabex_SdkLoader_init();
            LyCrash.init();
        }



    }

}
