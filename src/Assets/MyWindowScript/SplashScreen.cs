/*
 * Shows a splash logo on a UITexture and drives its alpha through fade-in, hold and fade-out
 * states in Update, using TimeMgr time. During the fade-out it loads sceneWaitLoad. Nothing
 * happens unless showSplash is set.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class SplashScreen : MonoBehaviour
{
    public bool showSplash;
    public float fadeSpeed;
    public float waitTime;
    public bool waitForInput;
    public string sceneWaitLoad;
    public UITexture splashSprite;

    private int logoNum;
    private float _timeFadingInFinished;
    private float _alpha;
    private FadeStatus _status;

    Texture2D LoadTexture(string spriteName)
    {
        return (Texture2D)Resources.Load(string.Format("texture/{0}",spriteName));
    }

	private void Awake()
	{
        if (showSplash)
        {
            _status = FadeStatus.None;
            logoNum = 1;
            if (logoNum == 2)
            {
                splashSprite.mainTexture = LoadTexture("Logo2");
                splashSprite.MakePixelPerfect();
                StartCoroutine(DisplayMMLogo());
            }
            else if (logoNum == 1)
            {
                splashSprite.mainTexture = LoadTexture("Logo1");
                splashSprite.MakePixelPerfect();
                _alpha = 0f;
                _status = FadeStatus.FadeIn;
            }
        }
    }
    /// <summary>
    /// Shows Logo2 for 1.8 seconds, then swaps to Logo1 and starts the fade-in.
    /// </summary>
    IEnumerator DisplayMMLogo()
    {
        yield return new WaitForSeconds(1.8f);
        splashSprite.mainTexture = LoadTexture("Logo1");
        splashSprite.MakePixelPerfect();
        _status = FadeStatus.FadeIn;
    }
    void Update()
    {
        if (!showSplash)
            return;
        switch (_status)
        {
            case FadeStatus.FadeIn:
                {
                    // Alpha rises by fadeSpeed per second, so a fadeSpeed of 0.5 takes about two
                    // seconds to pass 1.
                    _alpha += fadeSpeed * TimeMgr.deltaTime;
                    if (_alpha > 1f)
                    {
                        _status = FadeStatus.FadeWaiting;
                        _timeFadingInFinished = TimeMgr.time;
                        _alpha = 1;
                    }
                }
                break;
            case FadeStatus.FadeWaiting:
                {
                    // With waitForInput off, the hold lasts waitTime seconds after the fade-in
                    // ends. With it on, the hold lasts until any key is pressed.
                    if ((!waitForInput && TimeMgr.time >= (_timeFadingInFinished + waitTime)) || (waitForInput && Input.anyKey))
                    {
                        _status = FadeStatus.FadeOut;
                    }
                }
                break;
            case FadeStatus.FadeOut:
                {
                    _alpha -= fadeSpeed * TimeMgr.deltaTime;
                    Application.LoadLevel(sceneWaitLoad);
                    // The state machine stops only once alpha drops below zero and a scene name is
                    // set.
                    if (_alpha < 0f && sceneWaitLoad != string.Empty)
                    {
                        _status = FadeStatus.None;
                    }
                }
                break;
        }
        // The alpha is written only while a fade state is active, so in the None state the
        // texture's colour is left untouched.
        if (_status != FadeStatus.None)
        {
            Color modifiedColor = splashSprite.color;
            modifiedColor.a = _alpha;
            splashSprite.color = modifiedColor;
        }
    }
}
