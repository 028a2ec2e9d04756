/*
 * Turns a mouse press, drag and release into a jump: the press tries a grab, dragging aims the
 * Character, and the release asks the game to jump along the drag in viewport coordinates. While
 * the game is not playable, the drag is dropped and the aim cleared.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using OHM.UnityToolkit;

public class InputController : MonoBehaviour
{
	[SerializeField] private Camera cam;
	[SerializeField] private CoreGameController coreGame;

	private Vector2 mouseDownPos;
	private Vector2 currentMousePos;
	private bool valid = false;
	
	private void Update()
	{
		if (!coreGame.Playable())
		{
			valid = false;
			coreGame.Character.SetInvalidDirection();
			return;
		}
		
		if (Input.GetMouseButtonDown(0) &&
		    !UIUtils.IsInputOverUIButton(Input.mousePosition))
		{
			mouseDownPos = cam.ScreenToViewportPoint(Input.mousePosition);

			coreGame.Character.TryGrab();
			
			valid = true;
		}

		if (valid)
		{
			if (Input.GetMouseButton(0))
			{
				currentMousePos = cam.ScreenToViewportPoint(Input.mousePosition);
				
				Vector2 dir = (currentMousePos - mouseDownPos);
				
				coreGame.Character.SetDirection(dir);
			}

			if (Input.GetMouseButtonUp(0))
			{
				Vector2 dir = (currentMousePos - mouseDownPos);
				coreGame.TryJump(dir);

				valid = false;
			}
		}

	}
}
