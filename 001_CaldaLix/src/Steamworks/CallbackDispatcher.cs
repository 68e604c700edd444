/*
 * Sends any exception handed to ExceptionHandler to Unity's log through Debug.LogException.
 */
using System;
using UnityEngine;
using Steamworks;

namespace Steamworks
{
    public static class CallbackDispatcher
    {
        public static void ExceptionHandler(System.Exception e)
        {
            Debug.LogException(e);
        }
    }
}
