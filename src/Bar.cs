/*
 * Shows an integer value as a bar, either by turning on the first Fill child objects or by
 * stretching one tiled image's width by Fill over total. Initialize, run once from Awake, saves
 * the tiled image's starting size, empties the bar, then marks slots beyond MaxValue with the
 * unavailable sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{
	public enum Type
	{
		LayoutGroup, Tiled
	}

	public Type type;

	[SerializeField] private int fill;
	[SerializeField] private int maxValue;

	public int Fill
	{
		get
		{
			return fill;
		}
		set
		{
			fill = value;

			switch (type)
			{
				case Type.LayoutGroup:
					for (int i = 0; i < childsBgs.Length; i++)
					{
						childsBgs[i].SetActive(i < fill);
					}
					break;
				case Type.Tiled:
					Vector2 size = originSize;
					// Width scales linearly: with an original width of 200, fill 3 and total 10,
					// the image becomes 60 wide.
					size.x = originSize.x * fill / total;

					onTiles.rectTransform.sizeDelta = size;
					break;
				default:
					break;
			}
		}
	}

	public int MaxValue
	{
		get
		{
			return maxValue;
		}
		set
		{
			maxValue = value;

			if (unavailableSprite != null)
			{
				for (int i = 0; i < maxValue; i++)
				{
					backgrounds[i].sprite = availableSprite;
				}

				for (int i = maxValue; i < backgrounds.Length; i++)
				{
					backgrounds[i].sprite = unavailableSprite;
				}
			}
		}
	}

	public int total = 10;

	public GameObject[] childsBgs;
	public Image onTiles;

	public Sprite availableSprite, unavailableSprite;
	private Image[] backgrounds;

	private Vector2 originSize;
	private Rect originRect;
	private bool initialized = false;

	void Awake()
	{
		Initialize();
	}

	public void Initialize()
	{
		if (!initialized)
		{
			// Saved before Fill = 0 below, which would otherwise shrink the image to zero width
			// first.
			if (type == Type.Tiled)
			{
				originSize = onTiles.rectTransform.sizeDelta;
			}

			Fill = 0;

			if (unavailableSprite != null)
			{
				backgrounds = new Image[childsBgs.Length];

				for (int i = 0; i < childsBgs.Length; i++)
				{
					backgrounds[i] = childsBgs[i].transform.parent.GetComponentInChildren<Image>(true);
				}
			}

			MaxValue = childsBgs.Length;

			initialized = true;
		}
	}

	void Update()
	{
	}
}
