/*
 * Builds a ring of radar point markers under GI_RaderTop and spins that ring slowly each frame.
 * InitRader must be called first. It moves the ring to the screen position of the given object on
 * every call, but it creates the markers only on the first call. Until that first call, Update
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaderController : MonoBehaviour {

    /// <summary>
    /// Number of markers around the ring; with 64 the angular step is 360 / 64 = 5.625 degrees.
    /// </summary>
    private const int					DEF_RADER_POINT_COUNT					= 64;
    
    public RectTransform				GI_RaderTop;
    public GameObject					GI_RaderPointPrefab;

	[HideInInspector]
	public GameObject					GL_BitRobo;

    // private
    private bool                        PV_IsInit;
    private RectTransform[]             PV_Parent;
    private Image[]                     PV_Point;

    // Use this for initialization
    void Start() {
      
    }

    // Update is called once per frame
    void Update() {
        if (!PV_IsInit) {
            return;
        }

        // Turns 0.05 degrees per frame with no deltaTime, so the spin speed follows the frame
        // rate.
        GI_RaderTop.transform.Rotate(0f, 0f, 0.05f);
    }

    public void InitRader(GameObject bitrobo)
    {
		GL_BitRobo = bitrobo;
		// Runs before the once-only guard, so later calls still move the ring onto the new object.
		GI_RaderTop.transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, GL_BitRobo.transform.position);

        if (PV_IsInit) {
            return; // only once
        }
        PV_IsInit = true;

        PV_Parent = new RectTransform[DEF_RADER_POINT_COUNT];
        PV_Point = new Image[DEF_RADER_POINT_COUNT];

        float degree_unit = 360f / DEF_RADER_POINT_COUNT;
        float degree = 0f;

        for(int i = 0; i < DEF_RADER_POINT_COUNT; i++) {
            GameObject go = Instantiate(GI_RaderPointPrefab);
            PV_Parent[i] = go.GetComponent<RectTransform>();
            // Expects the prefab's first child to carry the Image.
            PV_Point[i] = PV_Parent[i].transform.GetChild(0).GetComponent<Image>();

            PV_Parent[i].transform.SetParent(GI_RaderTop.transform,false);
            PV_Parent[i].transform.localPosition = Vector3.zero;
            PV_Parent[i].transform.localEulerAngles = new Vector3(0f, 0f, degree);
            // The marker sits 1000 units up its parent's local y axis, so the parent's rotation
            // sets where it lands on the circle.
            PV_Point[i].transform.localPosition = new Vector3(0f, 1000f, 0f);

            degree += degree_unit;
        }
    }
}
