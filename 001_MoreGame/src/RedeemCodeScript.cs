/*
 * A redeem-code panel that collects a six-digit code, posts it as JSON together with device,
 * bundle and channel ids, and reacts to the server's reply. Start sets the localized texts and
 * wires the submit button and input listener. OnInputValueChanged only changes how the button
 * looks, while OnClickSubmit runs ValidateCode before the Submit coroutine. Submit turns the
 * response's code and data into a congratulation animation, a message box or a log line, and then
 * reports the data value through onRedeemUsed. The mask is switched on before the request, and the
 * handled outcomes switch it off again with ChangeMask(false, false).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Spine;
using TORVILOR.MODULE;
using ContainerCoreMain;
using DG.Tweening;
using UnityEngine.Networking;

public class RedeemCodeScript : BasePanel
{
    #region Define variables

    #region Private
    const string REDEEM_URL = "https://redeem.example/exchange/client/validate";
    #endregion

    #region Public
    public Image submitBtn;
    public InputField inputBar;
    public Text titleText;
    public Text btnText;

    public SkeletonGraphic loadingAnim;
    public Sprite enableSprite;
    public Sprite disableSprite;
    public RawImage congratImg;
    public RawImage congratContainer;
    /// <summary>
    /// Called with the server's data value, which is 0, 1, 2 or 9. It only runs when the HTTP
    /// response code is 200 and the data is one of those values.
    /// </summary>
    public Action<int> onRedeemUsed;
    #endregion
    #endregion

    #region Start
    protected override IEnumerator Start()
    {
        var onClickSubmit = EventTriggerListener.Get(submitBtn.gameObject).OnUnityClick;
        onClickSubmit.RemoveAllListeners();
        onClickSubmit.AddListener(() => { OnClickSubmit(); });
        titleText.text = I18N.Get("ENTER_CODE_CLAIM_REWARD");
        btnText.text = I18N.Get("REDEEM");

        btnText.font = I18N.Font(true);
        // The hint text is set before the value-changed listener is added, so writing it does not
        // run OnInputValueChanged and restyle the button.
        inputBar.text = I18N.Get("TAP_ENTER");
        inputBar.onValueChanged.AddListener(OnInputValueChanged);
        inputBar.GetOrAddComponent<FocusInputFields>();
        titleText.lineSpacing = 0.75f;
        yield return base.Start ();
    }
    #endregion

    public void Show(bool isChinese, Transform tran = null) {
        mOrigin = tran;
        StartCoroutine(Open(tran));
    }

    #region +Private functions
    /// <summary>
    /// Length alone decides the enabled look, so "12a456" shows an active button. ValidateCode then
    /// rejects that input and shows WRONG_CODE.
    /// </summary>
    void OnInputValueChanged(string code) {
        if (!string.IsNullOrEmpty(code) && code.Length == 6)
        {
            submitBtn.sprite = enableSprite;
            submitBtn.color = Color.white;
            btnText.color = new Color(0.619f, 0.38f, 0f);
        }
        else {
            submitBtn.sprite = disableSprite;
            submitBtn.color = new Color(0.5f, 0.5f, 0.5f);
            btnText.color = new Color(0.3f, 0.3f, 0.3f);
        }
    }

    /// <summary>
    /// Shrinks the form, shows the mask and pops in the congratulation image. The panel is
    /// destroyed either when the mask is tapped or after the 0.3 s grow, a 3 s hold and a 0.3 s
    /// shrink, whichever comes first.
    /// </summary>
    void ShowCongrats ()
    {

        container.DOScale (Vector3.zero, 0.3f);
        ChangeMask (true, false);
        EventTriggerListener.Get(maskLayer.gameObject).OnUnityClick.AddListener (
            () => {
                congratContainer.transform.DOScale (0f, 0.3f).OnComplete (() => {
                    Destroy (gameObject);
                });
            }
        );
        // The texture path comes from the localized table, so each language can point at its own
        // image under Resources.
        congratImg.texture = Resources.Load<Texture2D>(I18N.Get("CONGRAT_TEXTURE_NAME"));
        congratContainer.gameObject.SetActive(true);
        congratContainer.transform.localScale = Vector3.zero;
       

        congratContainer.transform.DOScale (1, 0.3f).OnComplete (() => {
            congratContainer.transform.DOScale (0f, 0.3f).SetDelay (3f).OnComplete (() => {
                Destroy (gameObject);
            });
        });
        
    }

    /// <summary>
    /// The input is trimmed before checking, so " 123456 " passes. A valid code has exactly six
    /// characters and all of them are ASCII digits.
    /// </summary>
    bool ValidateCode() {
        var c = inputBar.text.Trim();
        if (c.Length == 6 && Regex.IsMatch(c, "^[0-9]+$"))
        {
            return true;
        } 
        WJUtils.ShowMessageBox(I18N.Get("WRONG_CODE"));
        return false;
    }

    void OnClickSubmit()
    {
        PlaySound("button");
        if (ValidateCode() == true)
        {
            // The mask goes up before the request starts, so the panel cannot be used while Submit
            // waits for the server.
            ChangeMask(true, true);
            StartCoroutine(Submit());
        }
    }

    string GetBundleID() {
        return WJUtils.GetAppBundleID();
    }

    string GetChannel() {
        return WJUtils.GetChannelName();
    }

    /// <summary>
    /// Builds a RedeemCodeRequestModel, serializes it with JsonUtility and sends it as a UTF-8 JSON
    /// POST body. It then waits for the reply and parses it into RedeemCodeResponseModel.
    /// </summary>
    IEnumerator Submit() {
        var deviceId = WJUtils.GetDeviceUID();

        var bundleId = GetBundleID();
        var code = inputBar.text.Trim();
        var channel = GetChannel();

        

        var rem = new RedeemCodeRequestModel();
        rem.deviceId = deviceId;
        rem.bundleId = bundleId;
        rem.code = code;
        rem.channel = channel;


        var requestData = JsonUtility.ToJson(rem);
        Debug.Log("===>\n"+requestData);
        UnityWebRequest www = new UnityWebRequest(REDEEM_URL, "POST");

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(requestData);
        www.uploadHandler = new UploadHandlerRaw(bodyRaw);
        www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        www.downloadHandler = new DownloadHandlerBuffer();

        yield return www.SendWebRequest();

        // On a transport or HTTP error, the code is only logged and the mask is removed. No sound
        // plays and onRedeemUsed is not called.
        if (www.isHttpError || www.isNetworkError)
        {
            Debug.LogError(www.url+"  <- REQUEST:"+www.error);
            ChangeMask(false, false);

        }
        else
        {
            try
            {
                var result = www.downloadHandler.text.Trim();
                Debug.Log("<===\n" + result);
                var response_model = JsonUtility.FromJson<RedeemCodeResponseModel>(result);
                // A response code of 200 means the request was processed, and the data field then
                // selects the outcome. Any other code is logged with the server's message.
                if (response_model.code == 200)
                {
                    // Data 0 is the success path. The mask is lowered before ShowCongrats, because
                    // ShowCongrats raises it again in its own mode and hooks the tap-to-close on
                    // it.
                    if (response_model.data == 0)
                    {
                        ChangeMask(false, false);
                        PlaySound("award");
                        ShowCongrats();
                        if (onRedeemUsed != null) {
                            onRedeemUsed(0);
                        }
                    }
                    else if (response_model.data == 1)
                    {
                        PlaySound("wrong");
                        container.DOShakeScale(0.2f, 0.3f, 5, 0f);
                        WJUtils.ShowMessageBox(I18N.Get("INVALID_CODE"));
                        if (onRedeemUsed != null)
                        {
                            onRedeemUsed(1);
                        }
                        ChangeMask(false, false);

                    }
                    else if (response_model.data == 2)
                    {
                        PlaySound("wrong");
                        container.DOShakeScale(0.2f, 0.3f, 5, 0f);
                        WJUtils.ShowMessageBox(I18N.Get("CODE_BEEN_USED"));
                        if (onRedeemUsed != null)
                        {
                            onRedeemUsed(2);
                        }
                        ChangeMask(false, false);

                    }
                    else if (response_model.data == 9)
                    {
                        PlaySound("wrong");
                        container.DOShakeScale(0.2f, 0.3f, 5, 0f);
                        Debug.LogError("Redeem Code validate ： server error");
                        if (onRedeemUsed != null)
                        {
                            onRedeemUsed(9);
                        }
                        ChangeMask(false, false);

                    }


                }
                else
                {
                    Debug.LogError(www.url + "  <- REDEEM CODE: " + response_model.message);
                    ChangeMask(false, false);
                }

            }catch(Exception ex)
            {
                Debug.LogError(ex);
                ChangeMask(false, false);
            }
          
        }
        // The request is disposed on every path that reaches here, which releases its upload and
        // download handlers.
        www.Dispose();
        www = null;
    }
    #endregion
}

/// <summary>
/// The field names here become the JSON keys of the request body.
/// </summary>
public class RedeemCodeRequestModel
{
    public string deviceId;
    public string bundleId;
    public string channel;
    public string code;
}
/// <summary>
/// Matches the reply JSON. "code" is the response status checked against 200, and "data" is the
/// redeem outcome.
/// </summary>
[Serializable]
public class RedeemCodeResponseModel
{
    [SerializeField]
    public string message;
    [SerializeField]
    public int code;
    [SerializeField]
    public int data;
}
