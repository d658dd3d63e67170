/*
 * Shows the puzzle grid and drives the switch between the grid and pinball views. Two state
 * machines run together: State tracks Grid, Transition and Flippers, and GridState tracks the
 * frames' show and hide animations. Public callbacks such as ShowAnimationFinished and
 * FadeToGridHalfway move those states forward, and the fades switch Ball.paused. A puzzle that
 * arrives mid-animation is applied in place or queued until the hide ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum EUIState { Grid, Transition, Flippers }
public enum EGridState { Hidden, TransitionToVisible, Visible, TransitionToHidden }

public class GridImagesMgr : MonoBehaviour {

	public Image TLImage;
	public Image TImage;
	public Image TRImage;
	public Image LImage;
	public Image CImage;
	public Image RImage;
	public Image BLImage;
	public Image BImage;
	public Image BRImage;

	public Image TLFrame;
	public Image TFrame;
	public Image TRFrame;
	public Image LFrame;
	public Image CFrame;
	public Image RFrame;
	public Image BLFrame;
	public Image BFrame;
	public Image BRFrame;

	public Color NeutralColor;
	public Color CorrectColor;
	public Color WrongColor;
	public Color UnknownSelectionColor;

	public Sprite TestSprite;

	public AudioSource LaczankaMusic;
	public AudioSource PinballMusic;

	/// <summary>
	/// Filled in Awake bottom row first, so the slot for column x and row y is y*3+x, with y 0 at
	/// the bottom. For example, images[2,0] lands in slot 2, BRImage, and slot 6 is TLImage.
	/// </summary>
	List<Image> Images = new List<Image>();
	List<Image> Frames = new List<Image>();

	EUIState State = EUIState.Grid;
	private EGridState GridState = EGridState.Hidden;
	/// <summary>
	/// Puzzle waiting for the hide animation to end; HideAnimationFinished shows it.
	/// </summary>
	private PuzzleInfo QueuedPuzzleInfo = null;

  public event System.EventHandler OnFadeToGridFinished;

	void Awake () {
		Images.Add(BLImage);
		Images.Add(BImage);
		Images.Add(BRImage);
		Images.Add(LImage);
		Images.Add(CImage);
		Images.Add(RImage);
		Images.Add(TLImage);
		Images.Add(TImage);
		Images.Add(TRImage);

		Frames.Add(BLFrame);
		Frames.Add(BFrame);
		Frames.Add(BRFrame);
		Frames.Add(LFrame);
		Frames.Add(CFrame);
		Frames.Add(RFrame);
		Frames.Add(TLFrame);
		Frames.Add(TFrame);
		Frames.Add(TRFrame);

		AppSettings.Instance.OnScreenConfigChanged += OnScreenConfigChanged;
	}

	void OnScreenConfigChanged(EScreenConfig new_config)
	{
		var canvas = GetComponent<Canvas>();
		canvas.targetDisplay = (int)new_config;
	}

	void Start () {
		var puzzleInfo = new PuzzleInfo();
		puzzleInfo.images = new Sprite[,] {
			{ TestSprite, TestSprite, TestSprite },
			{ TestSprite, TestSprite, TestSprite },
			{ TestSprite, TestSprite, TestSprite }
		};
	}

	void Update () {
		// The K and L keys trigger the transitions, and each method ignores the key outside its
		// starting state.
		if (Input.GetKeyDown (KeyCode.K)) {
			PlayTransitionToFlippersAnimation();
		}
		if (Input.GetKeyDown (KeyCode.L)) {
			PlayTransitionToGridAnimation();
		}
	}

	// Shows new puzzle images.
	public void DisplayNewPuzzle(PuzzleInfo puzzle_info)
	{
    // Outside the Grid state the sprites are swapped at once and the show animation restarts,
    // whatever GridState was.
    if(State != EUIState.Grid)
    {
      SetImages(puzzle_info);
      GridState = EGridState.Hidden;
      PlayShowAnimation();
      return;
    }

		// Hidden shows the puzzle at once. Visible hides first and shows the queued puzzle
		// afterwards. During a show the sprites change in place. During a hide the queued puzzle
		// is replaced, so only the latest one appears.
		if(GridState == EGridState.Hidden)
		{
			SetImages(puzzle_info);
			PlayShowAnimation();
		}
		else if(GridState == EGridState.Visible)
		{
			QueuedPuzzleInfo = puzzle_info;
			PlayHideAnimation();
		}
		else if(GridState == EGridState.TransitionToVisible)
		{
			SetImages(puzzle_info);
		}
		else if(GridState == EGridState.TransitionToHidden)
		{
			QueuedPuzzleInfo = puzzle_info;
		}
	}

	void SetImages(PuzzleInfo puzzle_info)
	{
		for(int y = 0; y < puzzle_info.images.GetLongLength(1); ++y)
		{
			for(int x = 0; x < puzzle_info.images.GetLongLength(0); ++x)
			{
				Image image = Images[y * 3 + x];
				image.sprite = puzzle_info.images[x, y];
			}
		}
	}

	public void OnSelectionStateChanged(SSelectionInfo selection_info)
	{
    Debug.Log("Selection state changed: " + selection_info);
		for(int y = 0; y < selection_info.grid.GetLongLength(0); ++y)
		{
			for(int x = 0; x < selection_info.grid.GetLongLength(1); ++x)
			{
				// The selection grid is read as [y, x], and frames use the same y*3+x slots as the
				// images.
				ESelection selection = selection_info.grid[y, x];

				Image frame = Frames[y * 3 + x];

				switch(selection)
				{
				case ESelection.None:
					frame.color = NeutralColor;
					break;

				case ESelection.Right:
					// Without hints, Right and Wrong both show UnknownSelectionColor, so a pick is
					// marked but not judged.
					frame.color = ControlPanelScript.Instance.IsHintEnabled ? CorrectColor : UnknownSelectionColor;
					break;

				case ESelection.Wrong:
					frame.color = ControlPanelScript.Instance.IsHintEnabled ? WrongColor : UnknownSelectionColor;
					break;
				}
			}
		}
	}

	public void OnStartGame()
	{
      GetComponent<Animator>().SetTrigger("StartGame");
	}

	public void GoToFlippers()
	{
		PlayTransitionToFlippersAnimation();
	}

	public void PlayShowAnimation()
	{
		GridState = EGridState.TransitionToVisible;

		foreach(Image frame in Frames)
		{
			Animator animator = frame.GetComponent<Animator>();
			animator.SetTrigger("Show");
		}
	}

	public void ShowAnimationFinished()
	{
		GridState = EGridState.Visible;
	}

	public void PlayHideAnimation()
	{
    // Hiding starts only from a fully visible grid in the Grid state; any other call does nothing.
    if( State != EUIState.Grid )
      return;
    if(GridState != EGridState.Visible)
      return;
	  
    GridState = EGridState.TransitionToHidden;

		foreach(Image frame in Frames)
		{
			Animator animator = frame.GetComponent<Animator>();
			animator.SetTrigger("Hide");
		}
	}

	public void HideAnimationFinished()
	{
		GridState = EGridState.Hidden;

		// GridState is now Hidden, so DisplayNewPuzzle sets and shows the queued puzzle instead of
		// queueing it again.
		if(QueuedPuzzleInfo != null)
		{
			DisplayNewPuzzle(QueuedPuzzleInfo);

			QueuedPuzzleInfo = null;
		}
	}

	// Grid -> Flippers

	public void PlayTransitionToFlippersAnimation()
	{
		if(State != EUIState.Grid)
		{
			return;
		}

		GetComponent<Animator>().SetTrigger("GoToFlippers");

		// Transition blocks repeated triggers until FadeToFlippersFinished sets Flippers.
		State = EUIState.Transition;
	}

	// Flippers -> Grid

	public void PlayTransitionToGridAnimation()
	{
		if(State != EUIState.Flippers)
		{
			return;
		}

		GetComponent<Animator>().SetTrigger("GoToGrid");
		State = EUIState.Transition;

		InputAdapter.Instance.HackCleanInputs();
		InputAdapter.Instance.ForceInputRefresh();
	}

	public void HideAll()
	{
		foreach(Image image in Frames)
		{
			Color color = image.color;
			color.a = 0.0f;
			image.color = color;
		}

		foreach(Image image in Images)
		{
			Color color = image.color;
			color.a = 0.0f;
			image.color = color;
		}
	}

	public void FadeToFlippersHalfway()
	{
		// Clears a pending opposite trigger so it cannot fire after this fade.
		GetComponent<Animator>().ResetTrigger("GoToGrid");

		// Unpausing halfway lets the flippers read input before the fade ends.
		Ball.paused = false;
	}

	public void FadeToGridHalfway()
	{
		// Restore the grid

		GetComponent<Animator>().ResetTrigger("GoToFlippers");

		PlayShowAnimation();

		// Pausing stops flipper input while the grid is shown.
		Ball.paused = true;
	}

	public void FadeToFlippersFinished()
	{
    Debug.Log("FadeToFlippersFinished");
		State = EUIState.Flippers;
	}

	public void FadeToGridFinished()
	{
    Debug.Log("FadeToGridFinished");
		State = EUIState.Grid;
    OnFadeToGridFinished(this, null);
	}
}
