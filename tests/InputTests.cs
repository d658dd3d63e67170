using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InputTests
{
  [Fact]
  public void HeldKeysBecomeActionsAndSignalTheChange()
  {
    SceneManager.Builders["Input"] = () => new GameObject("InputAdapter").AddComponent<InputAdapter>();
    SceneManager.LoadScene("Input");
    int signals = 0;
    InputAdapter.Instance.OnActionChanged.Add(() => signals++);
    Input.Keys.Add(KeyCode.Keypad1);
    Input.Keys.Add(KeyCode.E);
    Engine.Frame(0.1f);
    Input.Keys.Clear();
    Assert.Equal(new[] { InputAction._0, InputAction._8 }, InputAdapter.Instance.GetActiveActions());
    Assert.Equal(1, signals);
  }
}
