/*
 * Runs a demo UI that shows a smoothed frame rate and help text, throws a ball from the camera on
 * Space, and reloads a scene on R or when the scene dropdown changes. The dropdown's value is
 * passed straight to SceneManager.LoadScene as a build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIEvents : MonoBehaviour {

    public GameObject ball;

    public Dropdown cmbScene;
    public Text txtFPS;
    public Text txtHelp;

    [TextArea(3,100)]
    public string helpString;

    public int cmbSelection;
	
	float deltaTime = 0.0f;

	// Use this for initialization
	void Start () {
        cmbScene.value = cmbSelection;
        txtHelp.text = helpString;
        cmbScene.onValueChanged.AddListener(delegate {
            cmbSelectionChanged(cmbScene);
        });

        // Replaces the prefab reference with a spawned copy parked far below the scene, so
        // ThrowObject repositions this one ball rather than creating new ones.
        ball = Instantiate(ball, new Vector3(0, -1000, 0), Quaternion.identity);
	}

    private void ThrowObject()
    {
        Vector3 position = Camera.main.transform.position;
        ball.transform.position = position;
        Debug.Log(position);
        Vector3 direction = Camera.main.transform.forward;
        // The launch speed is 20 units per second along the camera's view direction.
        ball.GetComponent<Rigidbody>().velocity = direction * 20.0f;
    }

	// Update is called once per frame
	void Update () {
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        txtFPS.text = string.Format("{0:0.0} ms ({1:0000.} fps)", msec, fps);

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("Space");
            ThrowObject();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(cmbScene.value);
        }
	}

    void cmbSelectionChanged(Dropdown target)
    {
        SceneManager.LoadScene(target.value);
        Debug.Log(target.value);
    }

}
