/*
 * Draws an aiming line with a LineRenderer along the direction opposite to the one it is given,
 * bending it off the first Wall-layer surface within 100 units. SetValidDir shows the line and
 * sets its length: the full validLenght when ratio is at least 1, otherwise maxInvalidLenght
 * scaled by a curve of the ratio. SetInvalid hides the line. Valid and invalid states use their
 * own colour gradients and width curves, and only the valid line scrolls its texture.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class Sight : MonoBehaviour
{
	[SerializeField] private float startSpace;
	[SerializeField] private float validLenght;
	[SerializeField] private float maxInvalidLenght;
	[SerializeField] private AnimationCurve invalidLenghtCurve;
	[SerializeField] private Gradient validColor;
	[SerializeField] private Gradient invalidColor;
	[SerializeField] private AnimationCurve validWidth;
	[SerializeField] private AnimationCurve invalidWidth;
	[SerializeField] private float corner;
	[SerializeField] private float textureOffsetSpeed;
	[SerializeField] private LineRenderer lineRenderer;

	private float currentLenght;
	private int castLayer;
	bool validLen;

	// Use this for initialization
	private void Start()
	{
		// Bit mask holding only the Wall layer, used by the raycast.
		castLayer = 1 << LayerMask.NameToLayer("Wall");
		lineRenderer.material = lineRenderer.sharedMaterial; // That will create an instance of the material
	}
	
	public void SetValidDir(Vector3 dir, float ratio)
	{
		this.validLen = ratio >= 1;

		if (this.validLen)
		{
			currentLenght = validLenght;
		}
		else
		{
			this.currentLenght = maxInvalidLenght * this.invalidLenghtCurve.Evaluate(ratio);
		}

		gameObject.SetActive(true);
		transform.up = -dir;
		// Runs right away so the line is correct in the same frame it is shown.
		Update();
	}

	public void SetInvalid()
	{
		gameObject.SetActive(false);
	}


	
	private void Update()
	{
		RaycastHit hit;
		Vector3 dir = transform.up;
		// The drawn line starts startSpace ahead, but the raycast and the hit distance are
		// measured from the object's own position.
		Vector3 startPoint = transform.position + dir * startSpace;


		if(Physics.Raycast(transform.position, dir, out hit, 100, castLayer))
		{
			Vector3 reflectedDir = Vector3.Reflect(dir, hit.normal);

			float hitPointDist = (transform.position - hit.point).magnitude;

			// With currentLenght 5 and a wall hit at 3, the line runs to the hit point and
			// continues 2 along the reflected direction.
			if(hitPointDist > currentLenght)
			{
				SingleLine(startPoint, dir, currentLenght);
			}
			else
			{
				float remainingDist = currentLenght - hitPointDist;

				lineRenderer.positionCount = 5;
				lineRenderer.SetPosition(0, startPoint);
				// The points at distance corner on either side of the hit give the bend a short
				// straight segment on each side.
				lineRenderer.SetPosition(1, hit.point - dir * corner);
				lineRenderer.SetPosition(2, hit.point);
				lineRenderer.SetPosition(3, hit.point + reflectedDir * corner);
				lineRenderer.SetPosition(4, hit.point + reflectedDir * remainingDist);
			}


		}
		else
		{
			SingleLine(startPoint, dir, currentLenght);
		}

		if (this.validLen)
		{
			lineRenderer.material.SetTextureOffset("_MainTex", new Vector2(Time.time * this.textureOffsetSpeed, 0));
			lineRenderer.colorGradient = this.validColor;
			lineRenderer.widthCurve = this.validWidth;
		}
		else
		{
			lineRenderer.colorGradient = this.invalidColor;
			lineRenderer.widthCurve = this.invalidWidth;
		}
	}
	

	private void SingleLine(Vector3 startPoint, Vector3 dir, float len)
	{
		lineRenderer.positionCount = 3;
		lineRenderer.SetPosition(0, startPoint);
		lineRenderer.SetPosition(1, startPoint + dir * len * 0.5f);
		lineRenderer.SetPosition(2, startPoint + dir * len);
	}
}
