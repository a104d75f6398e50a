/*
 * Starts an Idnet sign-in flow when the scene loads and hands the result to the scene's phpLogin
 * object through initializeIDnetUser, passing Guest for both arguments when login or registration
 * fails. Awake stores that phpLogin in a static field, initializes Idnet.I and calls AutoLogin.
 * AutoLogin starts a two-second coroutine that opens the login/register flow if no user is logged
 * in by then, and meanwhile either returns early or requests Idnet.I.AutoLogin. The remaining
 * static methods each show a single Idnet call whose callback logs either the exception or the
 * success.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

    public class IdnetMG : MonoBehaviour
    {
        private const int BORDER = 10;
        private const int BORDER_X2 = BORDER*2;
        private const int BOX_WIDTH = 300;
        private const int BOX_HEIGHT_SMALL = 110;
        private const float BUTTON_HEIGHT = 30;

        private bool _allowErroneousApiCalls;

        /// <summary>
        /// Static so that the static Register method and the lambda callbacks can reach it.
        /// FindObjectOfType yields null when no phpLogin is in the scene, and every later use
        /// dereferences this field, so a phpLogin object must exist when Awake runs.
        /// </summary>
        private static phpLogin _phpLogin;

        #region Unity Lifecycle

        void Awake()
        {
            // Assigned before AutoLogin, because several of its branches call initializeIDnetUser
            // on this field.
            _phpLogin = UnityEngine.Object.FindObjectOfType(typeof(phpLogin)) as phpLogin;

            // Idnet.I is initialized before any of the login calls below use it.
            Idnet.I.Initialize("YOUR_IDNET_APP_ID");

            AutoLogin();
            
        }

        /// <summary>
        /// Uses a fixed delay instead of waiting on the auto-login callback. After two seconds, a
        /// missing user leads to Register, and a present one is handed to phpLogin.
        /// </summary>
        private IEnumerator waitForAutoLogin()
        {
            yield return new WaitForSeconds(2f);
            if(!Idnet.User.LoggedIn())
                Register();
            else
                _phpLogin.initializeIDnetUser(Idnet.User.Current.Email,Idnet.User.Current.Nickname);
        }

        /// <summary>
        /// Checks run in order: the static phpLogin.logged flag stops everything except the
        /// coroutine, an existing Idnet user is handed over directly, and only otherwise is
        /// Idnet.I.AutoLogin requested.
        /// </summary>
        public void AutoLogin()
        {
            Debug.Log("AutoLogin");

            // Started before the early returns, so the delayed check runs in every branch.
            StartCoroutine(waitForAutoLogin());
            if (phpLogin.logged)
            {
 
                Debug.Log("Already phpLogin.logged, ABORT AutoLogin");
                return;
            }


            if (Idnet.User.LoggedIn())
            {
                Debug.Log("Already Idnet.User.LoggedIn > initializeIDnetUser() ");
                _phpLogin.initializeIDnetUser(Idnet.User.Current.Email,Idnet.User.Current.Nickname);

                return;
            }

            Debug.Log("Calling > Idnet.I.AutoLogin() ");
            // Callback outcomes: an exception hands over Guest for both email and nickname, a
            // logged-in user hands over their email and nickname, and any other result only logs,
            // so no user is handed over from this callback.
            Idnet.I.AutoLogin((user, autoLoginException) =>
                              {
                                Debug.Log("autoLoginException=" + autoLoginException);
                                if (autoLoginException != null)
                                {
                                    Debug.Log("Auto login failed.");
                                    Debug.LogException(autoLoginException);
                                    _phpLogin.initializeIDnetUser("Guest","Guest");
                                }
                                else if (Idnet.User.LoggedIn())
                                {
                                    Debug.Log("Auto login success. " + DisplayUser());
                                    _phpLogin.initializeIDnetUser(Idnet.User.Current.Email,Idnet.User.Current.Nickname);
                                }
                                else
                                {
                                    Debug.Log("User cancelled AutoLogin.");
                                }
                              });
        }

        /// <summary>
        /// Hands over the current user if one is logged in; otherwise opens Idnet.I.LoginRegister.
        /// Every branch of that callback ends in initializeIDnetUser.
        /// </summary>
        static void Register()
        {
            if (Idnet.User.LoggedIn())
            {
                Debug.Log("User logged in: " + DisplayUser());
                _phpLogin.initializeIDnetUser(Idnet.User.Current.Email,Idnet.User.Current.Nickname);

            }
            else
            {
                Idnet.I.LoginRegister(loginRegisterException =>
                                      {
                                        // An error, like declining the window, hands over a
                                        // guest.
                                        if (loginRegisterException != null)
                                        {
                                            Debug.Log("Login / Register failed.");
                                            Debug.LogException(loginRegisterException);
                                            _phpLogin.initializeIDnetUser("Guest","Guest");
                                        }
                                        else if (Idnet.User.LoggedIn())
                                        {
                                            Debug.Log("User logged in: " + DisplayUser());
                                            _phpLogin.initializeIDnetUser(Idnet.User.Current.Email,Idnet.User.Current.Nickname);
                                        }
                                        else
                                        {
                                            // Ending without an exception but also without a user
                                            // is treated like a failure and also hands over a
                                            // guest.
                                            Debug.Log("User decided not to login.");
                                            _phpLogin.initializeIDnetUser("Guest","Guest");
                                        }
                                      });
            }
        }

        #endregion

        /// <summary>
        /// Opens the profile view; an exception is logged as an error, and anything else only logs
        /// a message.
        /// </summary>
        static void ProfileExampleCode()
        {
            Idnet.I.Profile(profileException =>
                            {
                              if (profileException != null)
                              {
                                  Debug.LogError("Unable to display IDNET Profile.");
                                  Debug.LogException(profileException);
                              }
                              else
                              {
                                  Debug.Log("User closed the IDNET Profile window after viewing.");
                              }
                            });
        }

        public static void LogoutExampleCode()
        {
            // The LoggedIn guard means Logout is requested only when a user is logged in.
            if (!Idnet.User.LoggedIn())
            {
                Debug.Log("Idnet not logged in, so ABORTing Logout");
                return;
            }
            Idnet.I.Logout(logoutException =>
                           {
                               if (logoutException != null)
                               {
                                   Debug.LogError("Something went wrong when logging out.");
                                   Debug.LogException(logoutException);
                               }
                               else
                               {
                                   Debug.Log("User logged out successfully.");
                               }
                           });
        }

        static void GetUserDataExampleCode()
        {
            // Reads the value under this key as a string. On failure only keyValuePair.Key is
            // logged; on success both Key and Value are.
            Idnet.I.Get<string>("MessageOfTheDay", (keyValuePair, getException) =>
                                           {
                                             if (getException != null)
                                             {
                                                 Debug.LogError("Get failed for '" + keyValuePair.Key + "'");
                                                 Debug.LogException(getException);
                                             }
                                             else
                                             {
                                                 Debug.Log("Retrieved '" + keyValuePair.Key + "' with value '" + keyValuePair.Value + "'.");
                                             }
                                           });
        }

        static void DeleteUserDataExampleCode()
        {
            // The callback receives the key, which both log messages use.
            Idnet.I.DeleteKey("MessageOfTheDay", (key, deleteKeyException) =>
                                                 {
                                                   if (deleteKeyException != null)
                                                   {
                                                       Debug.Log("Delete operation on '" + key + "' failed.");
                                                       Debug.LogException(deleteKeyException);
                                                   }
                                                   else
                                                   {
                                                       Debug.Log("'" + key + "' key deleted from server.");
                                                   }
                                                 });
        }

        static void SaveUserDataExampleCode()
        {
            // Stores Hello World as a string under the same key that the Get and Delete examples
            // use; the callback's value is what gets logged.
            Idnet.I.Post<string>("MessageOfTheDay", "Hello World", (value, postException) =>
                                                            {
                                                              if (postException != null)
                                                              {
                                                                  Debug.LogError("Posting '" + value + "' failed.");
                                                                  Debug.LogException(postException);
                                                              }
                                                              else
                                                              {
                                                                  Debug.Log("Posting '" + value + "' succeeded.");
                                                              }
                                                            });
        }

        static void PostScoreExampleCode()
        {
            int score = 1001; // whatever score your game needs to post
            // The callback's scoreResult is logged through string concatenation, so its own
            // ToString decides the text.
            Idnet.I.PostHighscore(score, (scoreResult, postHighscoreException) =>
                                         {
                                           if (postHighscoreException != null)
                                           {
                                               Debug.Log("Posting highscore failed.");
                                               Debug.LogException(postHighscoreException);
                                           }
                                           else
                                           {
                                               Debug.Log("Posted highscore successfully: " + scoreResult);
                                           }
                                         });
        }

        static void LeaderboardExampleCode()
        {
            // The leaderboard argument is not read here; success only logs that the view was
            // closed.
            Idnet.I.Leaderboard((leaderboard, leaderboardException) =>
                                {
                                  if (leaderboardException != null)
                                  {
                                      Debug.LogError("Leaderboard was unable to load.");
                                      Debug.LogException(leaderboardException);
                                  }
                                  else
                                  {
                                      Debug.Log("User has seen and closed Leaderboard.");
                                  }
                                });
        }

        void OnGUI()
        {
        }

        /// <summary>
        /// Builds a single log line; the Logged In part ends as True or False, from bool.ToString.
        /// </summary>
        private static string DisplayUser()
        {
            return "Nickname: " + Idnet.User.Current.Nickname + " Email: " + Idnet.User.Current.Email + " Logged In: " + Idnet.User.LoggedIn();
        }
    }
