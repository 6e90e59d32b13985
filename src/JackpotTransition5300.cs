/*
 * Spawns a shower of sprite objects under a spawn point and plays a transition sound for a jackpot
 * transition. Play starts a coroutine that creates numberOfYarl copies of the prefab, one every
 * 0.1 seconds. DestroyPrefab removes every child of the spawn point. Awake must run before Play so
 * the audio manager has been found.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ValbeTia.SlotMachine.Sound;

public class JackpotTransition5300 : MonoBehaviour
{
    [SerializeField] GameObject spawnPoint;
    [SerializeField] GameObject spawnPrefab;
    [Range(20, 40)] [SerializeField] int numberOfYarl; // 20 -40
    [SerializeField] Sprite[] yarlSprite;
    public AudioClip jpTransitionSfx;
    private Room5300AudioManager audioManager5300;

    private void Awake()
    {
        audioManager5300 = FindObjectOfType<Room5300AudioManager>();
    }
    IEnumerator CreatePrefab()
    {
        for (int i = 0; i < numberOfYarl; i++)
        {
            GameObject tempSpawnObject = Instantiate(spawnPrefab, spawnPoint.transform);
            // The integer overload of Random.Range excludes its maximum, so x falls in -600..599,
            // while y keeps the spawn point's own local y.
            tempSpawnObject.transform.localPosition = new Vector2(Random.Range(-600,600), spawnPoint.transform.localPosition.y);
            tempSpawnObject.transform.localScale = Vector2.one;
            // Only indices 0 to 3 are ever picked, so yarlSprite needs at least four entries.
            tempSpawnObject.GetComponent<Image>().sprite = yarlSprite[Random.Range(0, 4)];
            yield return new WaitForSeconds(0.1f);
        }
    }
    public void Play()
    {
        StartCoroutine(CreatePrefab());
        audioManager5300.PlaySfx(jpTransitionSfx);
    }
    public void DestroyPrefab()
    {
        foreach (Transform child in spawnPoint.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
