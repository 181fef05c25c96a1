/*
 * Switches between skybox child objects by name and remembers which one was chosen last.
 */
using UnityEngine;


public class Skyboxes : MonoBehaviour
{
    public static Skyboxes Instance = null;

    private string m_curSkybox = string.Empty;

    public string curSkybox
    {
        get { return m_curSkybox; }
    }

    void Awake()
    {
        // The static Instance points to whichever Skyboxes ran Awake most recently.
        Instance = this;
    }

    public Transform cachedTr;
    public Transform[] skyboxes;

    public void ActiveSkybox(string name)
    {
        if (string.IsNullOrEmpty(name))
            return;

        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);

        for (int i = 0; i < this.skyboxes.Length; ++i)
        {
            // Entries are matched by GameObject name, and every other skybox is hidden. If nothing
            // matches, all are hidden but curSkybox still records the name.
            if (this.skyboxes[i].name == name)
            {
                this.skyboxes[i].gameObject.SetActive(true);
            }
            else
            {
                if (this.skyboxes[i].gameObject.activeSelf)
                {
                    this.skyboxes[i].gameObject.SetActive(false);
                }
            }
        }

        m_curSkybox = name;
    }
}
