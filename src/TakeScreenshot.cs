/*
 * Captures a 512x512 photo from a dedicated camera into GameManager.action.screenshot and shows it
 * on the photo frame. MakeScreenShot accepts a request only if its priority beats GameManager's
 * stored one, aims the camera and starts TakeScreenShot, which checks for obstacles, enables the
 * camera and sets a flag. The next LateUpdate renders into a temporary render texture and reads
 * the pixels back.
 */
using UnityEngine;
using System.Collections;

public class TakeScreenshot : MonoBehaviour
{
    public static TakeScreenshot action;

    public bool hasScreenshot;
    public GameObject screenShotCam;
    public Transform target;

    private bool takeScreenshot;

    public bool grab;

    private int localPrior;

    public int currentPicPrior = -1;

    void Awake()
    {
        action = this;
    }

    void Start()
    {
        screenShotCam.gameObject.SetActive(false);
    }

    public void MakeScreenShot(int prior)
    {
        // Priority 1 is far, 2 normal, 3 near; a request equal to or below the stored priority is
        // rejected, so far or normal requests fail while it stays 3.
        if (prior > GameManager.action.currentPicPrior)
        {
            localPrior = prior;
            switch (prior)
            {
                case 1: // far
                    GameManager.action.currentPicPrior = prior;
                    screenShotCam.transform.localEulerAngles = new Vector3(-2.7f, -1.3f, 1.0f);
                    screenShotCam.camera.fieldOfView = 69.0f;
                    break;
                // Normal shots do not record their priority here; TakeScreenShot records it only
                // after the obstacle checks pass.
                case 2: // normal
                    screenShotCam.camera.fieldOfView = 60.0f;
                    screenShotCam.transform.localEulerAngles = new Vector3(-17.0f, 0, 0);
                    break;
                case 3: // near
                    GameManager.action.currentPicPrior = prior;
                    // Character 0 gets a wider, level framing; others are tilted and zoomed in.
                    if (Data.action.currentChar == 0)
                    {
                        screenShotCam.transform.localEulerAngles = Vector3.zero;
                        screenShotCam.camera.fieldOfView = 55;
                    }
                    else
                    {
                        screenShotCam.transform.localEulerAngles = new Vector3(7.0f, -1.3f, 1.0f);
                        screenShotCam.camera.fieldOfView = 45.0f;
                    }

                    break;
            }
            StartCoroutine(TakeScreenShot());
        }
        else
        {
            print("already have better pic");
        }
    }

    void OnPostRender()
    {
    }

    private bool canTakeShot = true;

    public IEnumerator TakeScreenShot()
    {
        canTakeShot = true;

        // Normal shots cast two rays forward, from the camera and 1.5 units above it; hitting an
        // object named obstacle cancels the shot.
        if (localPrior == 2)
        {
            RaycastHit hit;
            if (Physics.Raycast(screenShotCam.transform.position, screenShotCam.transform.forward, out hit))
            {
                if (hit.transform.name == "obstacle")
                {
                    canTakeShot = false;
                    yield return null;
                }
            }

            if (Physics.Raycast(screenShotCam.transform.position + screenShotCam.transform.up * 1.5f, screenShotCam.transform.forward, out hit))
            {
                if (hit.transform.name == "obstacle")
                {
                    yield return null;
                    canTakeShot = false;
                }
            }
        }

        if (canTakeShot)
        {
            screenShotCam.gameObject.SetActive(true);
            transform.LookAt(target);
            // Waits until the frame has rendered; the capture itself happens in the next
            // LateUpdate.
            yield return new WaitForEndOfFrame();
            if (GameManager.action.screenshot == null)
            {
                // Created once and reused; later captures overwrite its pixels.
                GameManager.action.screenshot = new Texture2D(512, 512, TextureFormat.RGB24, false);
            }
            takeScreenshot = true;
            if (localPrior == 2)
            {
                GameManager.action.currentPicPrior = localPrior;
            }
        }
    }

    void LateUpdate()
    {
        if (takeScreenshot)
        {
            // ReadPixels copies from RenderTexture.active, so the target must be active first;
            // active and targetTexture are reset afterwards so normal rendering is not redirected.
            RenderTexture rt = new RenderTexture(512, 512, 24);
            rt.antiAliasing = 1;
            rt.wrapMode = TextureWrapMode.Clamp;
            screenShotCam.camera.targetTexture = rt;
            screenShotCam.camera.Render();
            RenderTexture.active = rt;
            screenShotCam.gameObject.SetActive(false);

            GameManager.action.screenshot.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
            GameManager.action.screenshot.Apply();

            RenderTexture.active = null;
            screenShotCam.camera.targetTexture = null;
            rt.Release();
            Destroy(rt);

            GameManager.action.tempPhotoFrame.mainTexture = GameManager.action.screenshot;

            takeScreenshot = false;
        }
    }
}
