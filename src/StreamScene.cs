/*
 * Loads a named scene additively on top of the open ones, and unloads it asynchronously by the
 * same name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class StreamScene : MonoBehaviour
{
  public string SceneName;

  void Start()
  {
  }

  public void LoadScene()
  {
    SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
  }

  public void UnloadScene()
  {
    SceneManager.UnloadSceneAsync(SceneName);
  }
  
  void Update()
  {
  }
}
