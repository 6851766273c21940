/*
 * Signs in to Google Play Games when the object wakes and keeps the object across scene loads,
 * exposing the outcome through static flags. hasCompleted turns true once the sign-in callback
 * reports, whether or not it succeeded, and loggedIn holds the result.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

/// <summary>
/// GooglePlayGames 서비스 전담 스크립트
/// </summary>
public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// 로그인 유무 체크
    /// </summary>
    public static bool loggedIn {get; private set;}

    private static SocialManager _socialManager = null;
    public static SocialManager instance
    {
        get
        {
            if(_socialManager == null)
                _socialManager = FindObjectOfType<SocialManager>();

            return _socialManager;
        }
    }

    public static bool hasCompleted { get; private set; } = false;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LogIn(OnLogInResult);
    }

    private void OnLogInResult(bool result)
    {
        if(result)
            loggedIn = true;
        else
            loggedIn = false;
        
        hasCompleted = true;
    }

    public void LogIn(Action<bool> result)
    {
        var isAuthen = PlayGamesPlatform.Instance.IsAuthenticated();

        // Configuration, activation and authentication run only when not yet signed in; otherwise
        // the callback is not invoked.
        if(!isAuthen)
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestServerAuthCode(false).Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
            
            PlayGamesPlatform.Instance.Authenticate(result);
        }
    }

    public void LogOut()
    {
        // Clears the flag without resetting hasCompleted.
        loggedIn = false;
        PlayGamesPlatform.Instance.SignOut();
    }
}
