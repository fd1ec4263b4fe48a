using UnityEngine;
using UnityEngine.VR;

public class FPS : MonoBehaviour {

    private float _iirFPS; // Infinite Impulse Response filter.
    private TextMesh _TextMesh;

    private void CacheComponents()
    {
        _TextMesh = GetComponent<TextMesh>();
    }

    void Awake()
    {
        CacheComponents();
        // targetFrameRate can be -1 for the platform default. The filter then starts negative and
        // settles over the first frames.
        _iirFPS = Application.targetFrameRate;      // Pretend to have some fps even if we don't have it yet.
    }

    void Update()
    {
        int screenHeight = Screen.currentResolution.height;
        int screenWidth = Screen.currentResolution.width;
        Vector3 position = Input.mousePosition - new Vector3(screenWidth / 2, screenHeight / 2, 0); // our center

        if (Input.GetMouseButtonUp(0))
        {

            // The angle of the tap around the screen centre runs from -180 to 180 degrees, with 0
            // pointing right.
            float degree = Mathf.Rad2Deg * Mathf.Atan2(position.y, position.x);

            // Right (-45 to 45) raises render scale, top raises quality, bottom lowers quality,
            // and left lowers render scale.
            if (degree < 135f && degree > -45f)
            {
                if (degree < 45f)
                {
                    // The scale moves by 10% and is rounded to one decimal: 1.0 becomes 1.1, and
                    // 1.1 × 1.1 = 1.21 becomes 1.2.
                    VRSettings.renderScale = Mathf.Round (VRSettings.renderScale * 1.1f * 10f) / 10f;
                }
                else
                {
                    QualitySettings.IncreaseLevel(true);
                }
            }
            else
            {

                if (degree > -135)
                {
                    QualitySettings.DecreaseLevel(true);
                }
                else
                {
                    VRSettings.renderScale = Mathf.Round (VRSettings.renderScale / 1.1f * 10f) / 10f;
                }
                
                
            }

        }        


        float current = 1f / ((Time.unscaledDeltaTime > 0f) ? Time.unscaledDeltaTime : 1f / 60);   // If deltatime is zero, then assume we are running at 60 fps
        // Each frame moves the shown value 5% of the way toward the current frame rate.
        _iirFPS = Mathf.Lerp(_iirFPS, current, 0.05f);	// Filter it a little bit with IIR filter, decrease the number for longer filter.
        _TextMesh.text = _iirFPS.ToString("F0") + " " + QualitySettings.names[QualitySettings.GetQualityLevel()] + " " + VRSettings.renderScale;
    }
}
