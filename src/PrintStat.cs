/*
 * Debug overlay drawn with OnGUI that shows a color-coded frame rate and the total triangle and
 * vertex counts of mesh objects in the scene. Update accumulates per-frame rates, and two
 * coroutines started in Start resample the shared fields every UPDATE_FREQUENCY seconds: one
 * averages and resets the accumulators, the other rescans active GameObjects. OnGUI only reads the
 * latest results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrintStat : MonoBehaviour {
   
    enum MeshItemType {
        POLYGON, VERTEX
    };

    public float UPDATE_FREQUENCY = 0.5f;                                   // Update frequency
    public int NUMBER_OF_DISPLAY_DECIMAL = 1;                               // Number of display decimal

    public int FONT_SIZE_FPS = 30;
    public int FONT_SIZE_POLYGON_VERTEX = 20;

    public Color VERTEX_AND_POLYGON_LABEL_COLOR = Color.white;              // Polygon and vertex label font color

    private Color fpsTextColor = Color.white;                               // fps font color ( ~ 10 RED, 11 ~ 30 yellow, ~30 GREEN )

    private float accumulatedInterval = 0;                                  // Accumulated intervals after last FPS value updates
    private int frame = 0;                                                  // The number of accumulated variables
    private string FPS = string.Empty;

    private int numberOfTotalPolygon = 0;                                   // Number of displayed polygon counts
    private int numberOfTotalVertex = 0;                                    // Number of displayed vertex counts

    /// <summary>
    /// Both coroutines loop until this component or its GameObject is destroyed or deactivated.
    /// </summary>
    private void Start() {
        StartCoroutine(UpdateFPS());
        StartCoroutine(UpdateNumberOfPolygonAndVertex());
    }

    private void Update() {
        AccumulateVariables();
    }

    private void AccumulateVariables() {
        // Adds the instantaneous rate scaled by timeScale; at deltaTime 0.02 and timeScale 1, each
        // frame adds 50.
        accumulatedInterval += Time.timeScale / Time.deltaTime;
        ++frame;
    }

    private IEnumerator UpdateFPS() {
        while (true) {
            // Mean of the per-frame rates since the last sample; for example, frames of 50, 50 and
            // 20 give 40.
            float fps = accumulatedInterval / frame;

            // The format spec becomes "f0" to "f10"; with NUMBER_OF_DISPLAY_DECIMAL 1, 57.34
            // prints as "57.3".
            FPS = fps.ToString("f" + Mathf.Clamp(NUMBER_OF_DISPLAY_DECIMAL, 0, 10));

            if (fps >= 30) {
                fpsTextColor = Color.green;
            }
            else if (fps > 10) {
                fpsTextColor = Color.yellow;
            }
            else {
                fpsTextColor = Color.red;
            }

            // Clearing both accumulators makes each sample cover only the frames of the last
            // interval.
            accumulatedInterval = 0;
            frame = 0;
            yield return new WaitForSeconds(UPDATE_FREQUENCY);
        }
    }    

    private IEnumerator UpdateNumberOfPolygonAndVertex() {
        while (true) {
            int numberOfPloygon = 0;
            int numberOfVertex = 0;
            // FindObjectsOfType returns only active objects, so inactive pooled objects are left
            // out of the totals.
            GameObject[] objectsInScene = (GameObject[])FindObjectsOfType(typeof(GameObject));
            foreach (GameObject gameObject in objectsInScene) {
                numberOfPloygon += CalculateNumberOfMeshItem(gameObject, MeshItemType.POLYGON);
                numberOfVertex += CalculateNumberOfMeshItem(gameObject, MeshItemType.VERTEX);
            }
            // Totals are built in locals and assigned at the end, so the displayed values change
            // only once per scan.
            numberOfTotalPolygon = numberOfPloygon;
            numberOfTotalVertex = numberOfVertex;

            yield return new WaitForSeconds(UPDATE_FREQUENCY);
        }
    }

    private int CalculateNumberOfMeshItem(GameObject gameObject, MeshItemType meshItemType) {
        Mesh mesh = GetMeshInComponent(gameObject);

        if (!mesh) {
            return 0;
        }

        if (meshItemType == MeshItemType.POLYGON) {
            // The triangle index array has three entries per triangle.
            return mesh.triangles.Length / 3;
        }
        else {
            return mesh.vertexCount;
        }
    }

    private Mesh GetMeshInComponent(GameObject gameObject) {
        Mesh mesh = null;
        // A SkinnedMeshRenderer takes precedence; a MeshFilter is checked only when none is
        // present, so an object is never counted twice.
        Component skinnedMesh = gameObject.GetComponent<SkinnedMeshRenderer>();
        if (skinnedMesh) {
            SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)skinnedMesh;
            mesh = renderer.sharedMesh;
        }
        else {
            skinnedMesh = gameObject.GetComponent<MeshFilter>();
            if (skinnedMesh) {
                MeshFilter filter = (MeshFilter)skinnedMesh;
                mesh = filter.sharedMesh;
            }
        }
        return mesh;
    }

    private void OnGUI() {
        Rect fpsLabelRect = new Rect(5, 5, 0, 0);
        GUIStyle fpsStyle = new GUIStyle(GUI.skin.label);

        fpsStyle.fontSize = FONT_SIZE_FPS;
        fpsStyle.normal.textColor = fpsTextColor;
        string fpsText = "FPS : " + FPS;
        Vector2 fpsTextSize = fpsStyle.CalcSize(new GUIContent(fpsText));
        fpsLabelRect.width = fpsTextSize.x;
        fpsLabelRect.height = fpsTextSize.y;
        GUI.Label(fpsLabelRect, fpsText, fpsStyle);

        fpsStyle.fontSize = FONT_SIZE_POLYGON_VERTEX;
        fpsStyle.normal.textColor = VERTEX_AND_POLYGON_LABEL_COLOR;
        float currBottom = (fpsLabelRect.y + fpsLabelRect.y);

        string polygonText = "Polygons : " + PutIntervalCommaToInteger(numberOfTotalPolygon);
        Vector2 polygonTextSize = fpsStyle.CalcSize(new GUIContent(polygonText));
        // Each label's height is added to currBottom before the label is placed, stacking the
        // polygon and vertex lines below the FPS line.
        currBottom += polygonTextSize.y;
        Rect polygonLabelRect = new Rect(5, currBottom, polygonTextSize.x, polygonTextSize.y);
        GUI.Label(polygonLabelRect, polygonText, fpsStyle);

        string vertexText = "Vertices : " + PutIntervalCommaToInteger(numberOfTotalVertex);
        Vector2 vertexTextSize = fpsStyle.CalcSize(new GUIContent(vertexText));
        currBottom += vertexTextSize.y;
        Rect vertexLabelRect = new Rect(5, currBottom, vertexTextSize.x, vertexTextSize.y);
        GUI.Label(vertexLabelRect, vertexText, fpsStyle);
    }

    /// <summary>
    /// Builds the digits right to left, inserting a comma before every third one: 1234567 becomes
    /// 1,234,567, and numbers below 10 come back unchanged.
    /// </summary>
    private static string PutIntervalCommaToInteger(int number) {
        string returnString = string.Empty;

        int digit = 0;

        while (number >= 10) {

            if (returnString != string.Empty && (digit % 3) == 0) {
                returnString = "," + returnString;
            }

            returnString = (number - (number / 10) * 10).ToString() + returnString;

            number = number / 10;

            digit++;
        }

        // The leading digit left after the loop gets the same comma check as the rest.
        if (returnString != string.Empty && (digit % 3) == 0) {
            returnString = "," + returnString;
        }

        returnString = number.ToString() + returnString;

        return returnString;
    }
}
