/*
 * Wraps a Java games API method object for C#, either adopting an existing Java reference by
 * pointer or creating a new Java instance bound to a given client.
 */
using System;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games
{
    public class Games_BaseGamesApiMethodImpl<R> : global::Google.Developers.JavaObjWrapper
        where R : Result
    {
        private const string CLASS_NAME = "com/google/android/gms/games/Games$BaseGamesApiMethodImpl";

        public Games_BaseGamesApiMethodImpl(IntPtr ptr) : base(ptr)
        {
        }

        public Games_BaseGamesApiMethodImpl(GoogleApiClient arg_GoogleApiClient_1)
        {
            CreateInstance(CLASS_NAME, new object[] { arg_GoogleApiClient_1 });
        }
    }
}
