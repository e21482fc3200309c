/*
 * RemoveAllSheep turns off each listed object to disable, then every active object tagged "Sheep",
 * then turns on each listed object to enable, skipping null entries. Because enabling comes last,
 * newly enabled objects stay active even if they carry the "Sheep" tag.
 */
using UnityEngine;

public class teaserController : MonoBehaviour {

    public GameObject[] GameObjectToDisable;
    public GameObject[] GameObjectToEnable;
    public void RemoveAllSheep()
    {
        foreach(var goTD in GameObjectToDisable)
        {
            if (goTD != null)
            {
                goTD.SetActive(false);
            }
        }

        GameObject[] sheepsGos = GameObject.FindGameObjectsWithTag("Sheep");
        

        foreach (var sheepGo in sheepsGos)
        {
            if (sheepGo != null)
            {
                sheepGo.SetActive(false);

            }
        }

      



        // Enable active
        foreach (var goTD in GameObjectToEnable)
        {
            if (goTD != null)
            {
                goTD.SetActive(true);
            }
        }
    }
}
