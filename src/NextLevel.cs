/*
 * Level exit that counts each distinct Player-tagged object reaching the trigger, stops it and
 * disables its MainCharacter. Once the count reaches the alive-character count, it waits two
 * seconds, then re-enables CharacterSelect with activateNextScene set. If no character is alive,
 * it restarts selection, unpauses and loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevel : MonoBehaviour
{
    public CharacterSelectionManager selectionManager;
    public int currentactivePlayer;
    private HashSet<string> arrivedNames;
    private bool coroutineStarted;

    private void OnEnable()
    {
        currentactivePlayer = 0;
        selectionManager = GameObject.FindWithTag("SelectionManager").GetComponent<CharacterSelect>().characterSelectionManager;
        arrivedNames = new HashSet<string>();
    }

    private void Update()
    {
        if (selectionManager.AliveCharacterNumber == 0)
        {
            GameObject.FindWithTag("SelectionManager").GetComponent<CharacterSelect>().Restart();
            GameObject.FindWithTag("Pause").GetComponent<PauseMenuController>().UnPause();
            SceneManager.LoadScene(0);
        }
        // This check runs every frame, so coroutineStarted makes EndOfLevel start once; for
        // example, with 3 alive and 3 arrived, 3 >= 3 starts it.
        if (currentactivePlayer >= selectionManager.AliveCharacterNumber && !coroutineStarted)
        {
            StartCoroutine(EndOfLevel());
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Object names are the dedupe key, so re-entry, or a second object with the same name, is
        // counted once.
        if(arrivedNames.Contains(other.gameObject.name))
        {
            return;
        }

        if(other.gameObject.CompareTag("Player"))
        {
            arrivedNames.Add(other.gameObject.name);
            currentactivePlayer++;
            other.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            other.GetComponent<Rigidbody2D>().gravityScale = 1f;
            other.GetComponentInChildren<Animator>().Rebind();

            other.GetComponent<MainCharacter>().enabled = false;
        }
    }

    IEnumerator EndOfLevel()
    {
        coroutineStarted = true;
        yield return new WaitForSeconds(2);
        CharacterSelect selection = GameObject.FindWithTag("SelectionManager").GetComponent<CharacterSelect>();
        selection.enabled = true;
        selection.activateNextScene = true;
    }
}
