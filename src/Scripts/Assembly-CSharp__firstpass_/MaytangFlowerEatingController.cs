/*
 * On start, shows a smoke effect offset along this object's up axis by its sprite height, starts
 * the eating sound and schedules StopEating after EatingTime seconds. StopEating stops that sound
 * with a short fade, plays the release sound, spawns the waiting flower prefab in the same place,
 * throws flowers through the game manager and destroys this object.
 */
using UnityEngine;

public class MaytangFlowerEatingController : MonoBehaviour
{
    public GameObject MaytangFlowerWaitingPrefab;
    public float EatingTime = 3.0f;
    public GameManager _GM;
    AudioObject eatingSound;


    void Start()
    {
        _GM = GameManager.FindGameManagerObject();

        // Show fin smoke when disappear
        var quadSpriteRenderer = _GM.GetSpriteRenderer(this.gameObject);

        var pos = this.transform.up * quadSpriteRenderer.bounds.size.y;
        _GM.ShowEffect("smokecollapse", transform.position + pos, transform.rotation);

        base.Invoke("StopEating", EatingTime);
        eatingSound = AudioController.Play("MaytangEating");
    }

    private void StopEating()
    {        
        eatingSound.Stop(0.2f);
        AudioController.Play("MaytangRelease");

        // Show animation, then remove from scene
        Instantiate(MaytangFlowerWaitingPrefab, transform.position, transform.rotation);

        _GM.ThrowFlowers(transform.position, transform.up, 3, 0.07f, 0.04f, 90, 30.0f);
        Destroy(this.gameObject);
    }
}
