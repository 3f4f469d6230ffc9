/*
 * Wraps the Facebook SDK behind a lazily created singleton. Initialize and Login both start the
 * SDK first if needed, and Login then ensures a usable session in one of three ways: a new login
 * with read permissions, reuse of an unexpired token, or a refresh of an expired one. Each
 * successful path copies the token and user id into static fields, starts _MyPostLogin, and then
 * calls the caller back with an empty string. _MyPostLogin asks the Graph API for the picture URL
 * through ProfilePictureDownloader and downloads the image into userPicture in a coroutine.
 * GetEmail queries /me and hands back the raw JSON reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class ControladorFacebook : MonoBehaviour
{
    // Atributos e Propriedades:
    private static ControladorFacebook _myInstance = null;
    /// <summary>
    /// Shared across the app and filled on every successful login path; they stay empty until one
    /// of those paths completes.
    /// </summary>
    public static string token = string.Empty;
    public static string id = string.Empty;
    /// <summary>
    /// Filled asynchronously after login, so it can still be null when the onLogin callback has
    /// already run.
    /// </summary>
    public static Texture2D userPicture = null;
    public static ControladorFacebook instance
    {
        get
        {
            // The singleton is only ever assigned here, so a ControladorFacebook placed in a scene
            // by hand is not what this getter returns.
            if (_myInstance == null)
            {
                GameObject controlador = new GameObject("Controlador Facebook");
                _myInstance = controlador.AddComponent <ControladorFacebook>();
            }

            return _myInstance;
        }
    }

    // Metodos:
    public void Initialize(Delegates.BoolDelegate onInitialize)
    {
        // The callback receives FB.IsInitialized, so it gets false if initialization did not
        // succeed; when the SDK is already up, it is called immediately.
        if (!FB.IsInitialized)
        {
            FB.Init(() => {
                Debug.Log("Facebook Init complete, success: " + FB.IsInitialized);
                onInitialize(FB.IsInitialized);
            });
        }
        else
        {
            onInitialize(FB.IsInitialized);
        }
    }

    public void Login(Delegates.StringDelegate onLogin)
    {
        Debug.Log("Facebook initialized: " + FB.IsInitialized);
        
        // Starts the SDK and re-enters Login from the init callback, so the logged-in checks below
        // always run against an initialized SDK.
        if (!FB.IsInitialized)
        {
            FB.Init(() => {
                Debug.Log("Facebook Init complete, success: " + FB.IsInitialized);

                Login(onLogin);
            });

            return;
        }

        Debug.Log("Facebook logged in: " + FB.IsLoggedIn);

        if (!FB.IsLoggedIn)
        {
            // It is generally a good idea to send a set of permissions that your app needs.
            // This will prompt the user for those permissions.
            List<string> permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");

            // Results reach the caller as a string: "Cancelado" on cancel, empty on success, "Erro
            // 2" for hash-related errors, otherwise the SDK's error text.
            FB.LogInWithReadPermissions(permissions, result =>
                {
                    if (result.Cancelled)
                    {
                        Debug.LogError("Usuario cancelou login no Facebook");

                        onLogin("Cancelado");
                    }
                    else if (string.IsNullOrEmpty(result.Error))
                    {
                        Debug.Log("Logado no Facebook:\n" + result.RawResult);

                        token = result.AccessToken.TokenString;
                        id = result.AccessToken.UserId;

                        Debug.Log("USER ID: " + id + "\nresult: " + result.AccessToken);

                        _MyPostLogin();

                        onLogin(string.Empty);
                    }
                    else
                    {
                        Debug.LogError("Erro no login do Facebook: " + result.Error);

                        // Matches only these three casings, so an error containing "hASh" falls
                        // through and is passed on as the raw text.
                        if (result.Error.Contains("hash") || result.Error.Contains("Hash") || result.Error.Contains("HASH"))
                        {
                            onLogin("Erro 2");
                        }
                        else
                        {
                            onLogin(result.Error);
                        }
                    }
                }
                );
        }
        else
        {
            // checa validade da sessao
            DateTime expirou = AccessToken.CurrentAccessToken.ExpirationTime;

            // A positive CompareTo means the expiration lies after the local current time, so the
            // existing session is reused without a network call.
            if (expirou.CompareTo(DateTime.Now) > 0)
            {
                Debug.Log("Access token valido ate: " + AccessToken.CurrentAccessToken.ExpirationTime.ToString());

                token = AccessToken.CurrentAccessToken.TokenString;
                id = AccessToken.CurrentAccessToken.UserId;

                _MyPostLogin();

                onLogin(string.Empty);
            }
            else
            {
                Debug.Log("Atualizando token: " + AccessToken.CurrentAccessToken.ExpirationTime.ToString());

#pragma warning disable CS0618 // Type or member is obsolete
                // Refreshes an expired session; a failed refresh carries no AccessToken and reports
                // its error as a failed login does.
                FB.Mobile.RefreshCurrentAccessToken(result => {
#pragma warning restore CS0618 // Type or member is obsolete
                        Debug.Log("Token do Facebook atualizado:\n" + result.RawResult);

                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        onLogin(result.Error);
                        return;
                    }

                    token = result.AccessToken.TokenString;
                    id = result.AccessToken.UserId;

                        Debug.Log("USER ID: " + id + "\nresult: " + result.AccessToken);

                        _MyPostLogin();

                        onLogin(string.Empty);
                });
            }
        }
    }

    /// <summary>
    /// Always asks for the large picture of the stored id. This runs before onLogin, but the
    /// download finishes later.
    /// </summary>
    private void _MyPostLogin()
    {
        GetProfilePicture(id, true, (string url) => {
            if (!string.IsNullOrEmpty(url))
            {
                StartCoroutine(_MyDownloadUserPicture (url));
            }
            else
            {
                Debug.Log("Facebook nao retornou foto do usuario");
            }
        });
    }

    /// <summary>
    /// On a download error userPicture keeps whatever it held before, which is null or an earlier
    /// picture.
    /// </summary>
    private IEnumerator _MyDownloadUserPicture (string url)
    {
        WWW _www = new WWW(url);

        yield return _www;

        if (!string.IsNullOrEmpty(_www.error))
        {
            Debug.LogWarning("Erro ao baixar foto do usuario:\n" + _www.error);
        }
        else
        {
            userPicture = _www.texture;
        }
    }
    
    /// <summary>
    /// Does nothing unless the SDK is initialized and logged in; token, id and userPicture are left
    /// as they were.
    /// </summary>
    public void Logout()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
           FB.LogOut();
	       }
    }

    /// <summary>
    /// When not logged in, onGetEmail is never called. The callback gets the raw JSON with name and
    /// email, not a parsed address.
    /// </summary>
    public void GetEmail(Delegates.StringDelegate onGetEmail)
    {
		if (FB.IsLoggedIn)
		{
			Debug.Log("-> permissoes <-");

			foreach(string perm in AccessToken.CurrentAccessToken.Permissions)
			{
				Debug.Log(perm);
			}

            FB.API("/me", HttpMethod.GET, (result) => {
                Debug.Log("pegou email? " + result.RawResult);

                onGetEmail(result.RawResult);
            }, new Dictionary<string, string>(){{"fields", "name, email"}});
		}
    }
    
    /// <summary>
    /// big selects the "large" picture type, otherwise "small"; the callback gets the URL, or null
    /// when the reply has none.
    /// </summary>
    public void GetProfilePicture(string facebookId, bool big, Delegates.StringDelegate onGetPicture)
    {
        new ProfilePictureDownloader(
            facebookId,
            big,
            (string result) => { onGetPicture(result); }
        );
    }

    // Internal Classes:
    class ProfilePictureDownloader
    {
        // Ctor:
        public ProfilePictureDownloader(string facebookId, bool big, Delegates.StringDelegate onGetPicture)
        {
            // The request is sent from the constructor and all work happens in its callback, so
            // the caller does not need to keep the instance.
            Dictionary<string, string> parameters = new Dictionary<string, string>(1);
            parameters["type"] = "small";

            if (big)
            {
                parameters["type"] = "large";
            }

            // redirect=false makes the Graph API reply with JSON holding data.url instead of the
            // image bytes.
            FB.API("/" + facebookId + "/picture?redirect=false", HttpMethod.GET, (result) => {
                // An error reply has no data entry; the caller gets a null url.
                object data = null;
                if (result.ResultDictionary != null) result.ResultDictionary.TryGetValue("data", out data);

                // A data entry that is not a dictionary yields a null url, the same as an error
                // reply.
                string url = data is IDictionary ? (data as IDictionary)["url"] as String : null;

                onGetPicture(url);
            }, parameters);
        }
    }
}
