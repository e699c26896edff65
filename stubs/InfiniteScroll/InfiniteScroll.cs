// Stand-in for the uGUI InfiniteScroll asset: a vertical list that lays out a few copies of its
// item, one ItemScale apart, and moves the copy that scrolls out at one end to the other end with
// the index it now shows. Its content moves by its RectTransform's anchoredPosition.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class InfiniteScroll : UIBehaviour
{
	[Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject>
	{
	}

	/// <summary>The item that is copied; its height is the step between copies.</summary>
	[SerializeField]
	private RectTransform itemBase;

	[SerializeField, Range(0, 30)]
	private int instantiateItemCount = 9;

	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	private readonly LinkedList<RectTransform> itemList = new LinkedList<RectTransform>();
	/// <summary>How far the content had moved when the copies were last moved.</summary>
	private float diffPreFramePosition;
	/// <summary>The index the top copy shows.</summary>
	private int currentItemNo;

	public float ItemScale { get { return itemBase.sizeDelta.y; } }

	/// <summary>How far the content has moved up (scrolled down).</summary>
	private float AnchoredPosition { get { return GetComponent<RectTransform>().anchoredPosition.y; } }

	private void Start()
	{
		IInfiniteScrollSetup[] controllers = GetComponents<IInfiniteScrollSetup>();
		itemBase.gameObject.SetActive(false);
		for (int i = 0; i < instantiateItemCount; i++)
		{
			RectTransform item = Instantiate(itemBase, transform);
			item.name = i.ToString();
			item.anchoredPosition = new Vector2(0f, -ItemScale * i);
			itemList.AddLast(item);
			item.gameObject.SetActive(true);
			foreach (IInfiniteScrollSetup controller in controllers)
			{
				controller.OnUpdateItem(i, item.gameObject);
			}
		}
		foreach (IInfiniteScrollSetup controller in controllers)
		{
			controller.OnPostSetupItems();
		}
	}

	private void Update()
	{
		// Two items above the top out of sight: the top copy goes below the bottom one.
		while (AnchoredPosition - diffPreFramePosition > ItemScale * 2)
		{
			diffPreFramePosition += ItemScale;
			RectTransform item = itemList.First.Value;
			itemList.RemoveFirst();
			itemList.AddLast(item);
			int no = currentItemNo + instantiateItemCount;
			item.anchoredPosition = new Vector2(0f, -ItemScale * no);
			onUpdateItem.Invoke(no, item.gameObject);
			currentItemNo++;
		}
		// Scrolled back up: the bottom copy goes above the top one.
		while (AnchoredPosition - diffPreFramePosition < 0f)
		{
			diffPreFramePosition -= ItemScale;
			RectTransform item = itemList.Last.Value;
			itemList.RemoveLast();
			itemList.AddFirst(item);
			currentItemNo--;
			item.anchoredPosition = new Vector2(0f, -ItemScale * currentItemNo);
			onUpdateItem.Invoke(currentItemNo, item.gameObject);
		}
	}
}
