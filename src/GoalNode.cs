/*
 * Watches for the player reaching this node and, once it does, shrinks two window planes, sinks a
 * third and loads the next scene by build index after 5 seconds. The player and the planes are
 * looked up by name in Start.
 */
using UnityEngine;

public class GoalNode : MonoBehaviour {

    public string levelToLoad = "TestingLevel5";
    GameObject player;
    private GameObject egoWindowPlane;
    private GameObject topWindowPlane;
    private GameObject sideWindowPlane;

    private bool shrinkingPanels = false;

    private float shrinkingSpeed = 0.2f;
    private float sinkingSpeed = 1.6f;

    void Start()
    {
        player = GameObject.Find("PlayerObject");

        egoWindowPlane = GameObject.Find("EgoWindowPlane");
        topWindowPlane = GameObject.Find("TopWindowPlane");
        sideWindowPlane = GameObject.Find("SideWindowPlane");
    }

	// Update is called once per frame
	void Update () {

        // Checked every frame, so EnteredGoalNode runs again on each frame the player stays within
        // 0.1 units.
        if (Vector3.Distance(player.transform.position, transform.position) < 0.1)
        {
            EnteredGoalNode();
        }

        if (shrinkingPanels)
        {
            ShrinkPanel(egoWindowPlane);
            ShrinkPanel(topWindowPlane);
            SinkPanel(sideWindowPlane);
        }
    }

    private void EnteredGoalNode()
    {
        shrinkingPanels = true;
        Invoke("LoadNextLevel", 5f);
    }

    private void LoadNextLevel()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    private void ShrinkPanel(GameObject panel)
    {
        Vector3 tmp = panel.transform.localScale;
        // Scale drops 0.2 per second per axis, so a plane at scale 1 reaches 0 after 5 s, when the
        // load fires.
        tmp.x -= Time.deltaTime * shrinkingSpeed;
        tmp.y -= Time.deltaTime * shrinkingSpeed;
        tmp.z -= Time.deltaTime * shrinkingSpeed;
        panel.transform.localScale = tmp;
    }

    private void SinkPanel(GameObject panel)
    {
        Vector3 tmp = panel.transform.position;
        // Sinks 1.6 units per second, 8 units over the 5-second delay.
        tmp.y -= Time.deltaTime * sinkingSpeed;
        panel.transform.position = tmp;
    }
}
