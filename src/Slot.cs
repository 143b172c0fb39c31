/*
 * Runs one of the two shape slots. Tapping a slot highlights it and stores its index in
 * GameManager.selectedSlot. SelectSlot then copies the slot's shape name and size into GameManager
 * and sets the preview's sprite, scale and color. The next-shape display lives in static fields
 * shared by every slot, and GameManager.ResetSlots rewrites them too.
 */
using UnityEngine;
using TMPro;

public class Slot : MonoBehaviour {

	private string goName;

	public SpriteRenderer srSlot1;
	public SpriteRenderer srSlot2;
	public SpriteRenderer srShape;
	
	public TextMeshPro tmpSize;

	public static SpriteRenderer srShapeNext;
	public static TextMeshPro tmpSizeNext;
	
	private SpriteRenderer srPreview;
	
	private Spawner spawnerScript;
	
	/// <summary>
	/// An alpha of 90 out of 255 makes the preview tint semi-transparent.
	/// </summary>
	public static Color32 cyan, green, yellow;

	void Start () {
	
		spawnerScript = GameObject.Find("Spawner").GetComponent<Spawner>();
	
		goName = gameObject.name;
		
		srSlot1 = GameObject.Find("Slot 1").GetComponent<SpriteRenderer>();
		srSlot2 = GameObject.Find("Slot 2").GetComponent<SpriteRenderer>();
	
		srShape = transform.FindChild("Shape").GetComponent<SpriteRenderer>();
		tmpSize = transform.FindChild("Size").GetComponent<TextMeshPro>();
		
		srShapeNext = GameObject.Find("Shape Next").GetComponent<SpriteRenderer>();
		tmpSizeNext = GameObject.Find("Size Next").GetComponent<TextMeshPro>();

		srPreview = GameObject.Find("Preview").GetComponent<SpriteRenderer>();
		
		cyan = new Color32(0, 150, 150, 90);
		green = new Color32(0, 150, 0, 90);
		yellow = new	Color32(150, 150, 0, 90);

		// Slot 1 selects itself on start, so a selection and preview exist before the first tap.
		if (goName == "Slot 1") {
			OnMouseDown();
		}

	}

	public void SelectSlot () {
		
		GameManager.selectedShape = srShape.sprite.name;
		
		// The default preview scale. Both rectangle sprites use half of it.
		srPreview.transform.localScale = new Vector3(0.14F, 0.14F, 1F);
		
		if (GameManager.selectedShape == "Box") {
			srPreview.sprite = spawnerScript.sprBox;
		} else if (GameManager.selectedShape == "Circle") {
			srPreview.sprite = spawnerScript.sprCircle;
		} else if (GameManager.selectedShape == "Triangle") {
			srPreview.sprite = spawnerScript.sprTriangle;
		} else if (GameManager.selectedShape == "Triangle-Left") {
			srPreview.sprite = spawnerScript.sprTriangleLeft;
		} else if (GameManager.selectedShape == "Triangle-Right") {
			srPreview.sprite = spawnerScript.sprTriangleRight;
		} else if (GameManager.selectedShape == "Rectangle-Horizontal") {
			srPreview.sprite = spawnerScript.sprRectangleHorizontal;
			srPreview.transform.localScale = new Vector3(0.07F, 0.07F, 1F);
		} else {
			srPreview.sprite = spawnerScript.sprRectangleVertical;
			srPreview.transform.localScale = new Vector3(0.07F, 0.07F, 1F);
		}
		
		// The size is read back from the label text. "0.5" gives size 1, "0.75" gives size 2, and
		// any other text, such as "1.0", gives size 3.
		if (tmpSize.text == "0.5\"") {
			GameManager.selectedSize = 1;
			srPreview.color = cyan;
		} else if (tmpSize.text == "0.75\"") {
			GameManager.selectedSize = 2;
			srPreview.color = green;
		} else {
			GameManager.selectedSize = 3;
			srPreview.color = yellow;
		}
		
	}
	
	/// <summary>
	/// Slot 1 maps to index 0 and any other slot to index 1. The chosen slot's frame turns yellow
	/// and the other turns white.
	/// </summary>
	void OnMouseDown () {
		if (goName == "Slot 1") {
			GameManager.selectedSlot = 0;
			srSlot1.color = Color.yellow;
			srSlot2.color = Color.white;
		} else {
			GameManager.selectedSlot = 1;
			srSlot1.color = Color.white;
			srSlot2.color = Color.yellow;
		}
		
		SelectSlot();
	}

}
