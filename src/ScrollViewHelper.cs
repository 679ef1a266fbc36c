/*
 * Pages a horizontal scroll view by a fixed number of items per button press. Start counts the
 * items and reads the current position. ScrollRight and ScrollLeft move a 0 to 1 target by
 * itemsPerScroll over totalItems, and MoveScroll restarts a single coroutine that eases the view
 * toward it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollViewHelper : MonoBehaviour {

	public ScrollRect scrollRect;

	public int totalItems;
	public int itemsPerScroll = 3;
	public bool contentIsChild = true;

	private float scrollTarget;

	private Coroutine moveScrollCoroutine;

	// Use this for initialization
	void Start () {
		if(scrollRect == null)
		{
			scrollRect = GetComponent<ScrollRect>();
		}

		if(contentIsChild)
		{
			totalItems = scrollRect.content.GetChild(0).childCount;
		}
		else
		{
			totalItems = scrollRect.content.childCount;
		}

		scrollTarget = scrollRect.horizontalNormalizedPosition;
	}

	public void ScrollRight()
	{
		// With 3 items per scroll and 12 items the target moves by 0.25, clamped to 1.
		scrollTarget += (float)itemsPerScroll / totalItems;
		if(scrollTarget > 1f )
		{
			scrollTarget = 1f;
		}
		MoveScroll();
	}

	public void ScrollLeft()
	{
		scrollTarget -= (float)itemsPerScroll / totalItems;
		if(scrollTarget < 0f )
		{
			scrollTarget = 0f;
		}
		MoveScroll();
	}

	void MoveScroll()
	{
		if(moveScrollCoroutine != null)
		{
			StopCoroutine(moveScrollCoroutine);
		}

		moveScrollCoroutine = StartCoroutine( MoveScrollCoroutine() );
	}

	IEnumerator MoveScrollCoroutine()
	{
		float distance = float.PositiveInfinity;

		while(scrollRect.horizontalNormalizedPosition != scrollTarget && distance > 0.01f)
		{
			// Each frame halves the gap, so going from 0 to a target of 1 stops after 7 frames,
			// within 0.0078 of the target rather than exactly on it.
			scrollRect.horizontalNormalizedPosition = Mathf.Lerp (scrollRect.horizontalNormalizedPosition, scrollTarget, 0.5f);
			distance = Mathf.Abs(scrollTarget - scrollRect.horizontalNormalizedPosition);
			yield return 0;
		}
	}
}
