/*
 * Handles dropping shapes. Pressing on this object takes a block of the selected shape from its
 * pool. The block then follows the pointer as a see-through preview with physics switched off.
 * Releasing switches physics back on and leaves the block where it was let go. Shape and size come
 * from GameManager's selection. After each drop, the used slot is refilled from the shared
 * next-shape preview on Slot, GameManager.AddTotal is called, and ShuffleNextSlot rolls a new
 * preview.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public Sprite sprBox;
    public Sprite sprCircle;
    public Sprite sprTriangle;
    public Sprite sprTriangleLeft;
    public Sprite sprTriangleRight;
    public Sprite sprRectangleHorizontal;
    public Sprite sprRectangleVertical;

    private Vector3 blockPosition;

    public static EZObjectPool boxPool;
    public static EZObjectPool circlePool;
    public static EZObjectPool trianglePool;
    public static EZObjectPool triangleLeftPool;
    public static EZObjectPool triangleRightPool;
    public static EZObjectPool rectangleHorizontalPool;
    public static EZObjectPool rectangleVerticalPool;

    private GameObject block;
    private Color blockColor;
    private SpriteRenderer blockSR;

    /// <summary>
    /// Every spawned block is scaled by this factor. Start sets it to multiplier1, and because it
    /// is public static, other scripts can change it between drops.
    /// </summary>
    public static float sizeMultiplier;

    private Vector3 small;
    private Vector3 medium;
    private Vector3 large;

    private Slot slot1;
    private Slot slot2;

    /// <summary>
    /// ShuffleNextSlot reuses this field for two rolls: the shape first, then the size.
    /// </summary>
    private int dice;

    public static float multiplier1;
    public static float multiplier2;
    public static float multiplier3;

    private AudioSource spawnSound1;
    private AudioSource spawnSound2;
    private AudioSource spawnSound3;
    private AudioSource dropSound;


    void Start()
    {
        // These are three candidate block scales from largest to smallest; Start applies only
        // multiplier1.
        multiplier1 = 0.30f;
        multiplier2 = 0.275f;
        multiplier3 = 0.25f;

        block = null;

        boxPool = GameObject.Find("Box Pool").GetComponent<EZObjectPool>();
        circlePool = GameObject.Find("Circle Pool").GetComponent<EZObjectPool>();
        trianglePool = GameObject.Find("Triangle Pool").GetComponent<EZObjectPool>();
        triangleLeftPool = GameObject.Find("Triangle-Left Pool").GetComponent<EZObjectPool>();
        triangleRightPool = GameObject.Find("Triangle-Right Pool").GetComponent<EZObjectPool>();
        rectangleHorizontalPool = GameObject.Find("Rectangle-Horizontal Pool").GetComponent<EZObjectPool>();
        rectangleVerticalPool = GameObject.Find("Rectangle-Vertical Pool").GetComponent<EZObjectPool>();

        sizeMultiplier = multiplier1;
        // Base sizes for the three size choices. They are written as Vector2, so z is 0 and only x
        // and y are used.
        small = new Vector2(0.5f, 0.5f);
        medium = new Vector2(0.75f, 0.75f);
        large = new Vector2(1f, 1f);

        slot1 = GameObject.Find("Slot 1").GetComponent<Slot>();
        slot2 = GameObject.Find("Slot 2").GetComponent<Slot>();

        spawnSound1 = GameObject.Find("Spawn Sound 1").GetComponent<AudioSource>();
        spawnSound2 = GameObject.Find("Spawn Sound 2").GetComponent<AudioSource>();
        spawnSound3 = GameObject.Find("Spawn Sound 3").GetComponent<AudioSource>();
        dropSound = GameObject.Find("Drop Sound").GetComponent<AudioSource>();
    }

    void Update()
    {
        if (block != null)
        {
            // Converts the pointer to world space and shifts it by -0.6 in x and +0.45 in y at z
            // -1, so the dragged block sits up and left of the pointer.
            blockPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            blockPosition = new Vector3(blockPosition.x - 0.6f, blockPosition.y + 0.45f, -1);
            block.transform.position = blockPosition;
        }
    }

    void OnMouseDown()
    {
        // A block spawns only with a shape chosen, no timer running and a game in progress;
        // OnMouseUp checks the same three conditions.
        if (GameManager.selectedShape != string.Empty && !GameManager.timerOn && GameManager.playing)
        {
            // Matches the selected shape name to its pool; any name not listed here falls through
            // to the vertical rectangle pool.
            if (GameManager.selectedShape == "Box")
            {
                // blockPosition still holds the last dragged position (zero before the first
                // drag); Update moves the block to the pointer on the next frame.
                block = boxPool.TryGetNextObject(blockPosition, Quaternion.identity);
            }
            else if (GameManager.selectedShape == "Circle")
            {
                block = circlePool.TryGetNextObject(blockPosition, Quaternion.identity);
            }
            else if (GameManager.selectedShape == "Triangle")
            {
                block = trianglePool.TryGetNextObject(blockPosition, Quaternion.identity);
            }
            else if (GameManager.selectedShape == "Triangle-Left")
            {
                block = triangleLeftPool.TryGetNextObject(blockPosition, Quaternion.identity);
            }
            else if (GameManager.selectedShape == "Triangle-Right")
            {
                block = triangleRightPool.TryGetNextObject(blockPosition, Quaternion.identity);
            }
            else if (GameManager.selectedShape == "Rectangle-Horizontal")
            {
                block = rectangleHorizontalPool.TryGetNextObject(blockPosition, Quaternion.identity);
            }
            else
            {
                block = rectangleVerticalPool.TryGetNextObject(blockPosition, Quaternion.identity);
            }

            // With the body and collider off, the preview cannot fall or push placed blocks while
            // it is dragged.
            block.GetComponent<Rigidbody2D>().simulated = false;
            block.GetComponent<Collider2D>().enabled = false;
            blockSR = block.GetComponent<SpriteRenderer>();

            // Sizes 1 and 2 give small and medium, and any other value gives large. For example,
            // medium with sizeMultiplier 0.30 gives 0.75 × 0.30 = 0.225 in x and y.
            if (GameManager.selectedSize == 1)
            {
                block.transform.localScale = new Vector3(small.x * sizeMultiplier, small.y * sizeMultiplier, 1);
                blockSR.color = Color.cyan;
            }
            else if (GameManager.selectedSize == 2)
            {
                block.transform.localScale = new Vector3(medium.x * sizeMultiplier, medium.y * sizeMultiplier, 1);
                blockSR.color = Color.green;
            }
            else
            {
                block.transform.localScale = new Vector3(large.x * sizeMultiplier, large.y * sizeMultiplier, 1);
                blockSR.color = Color.yellow;
            }

            // Keeps the opaque size colour for the drop, then shows the preview at 40% alpha.
            blockColor = blockSR.color;
            blockSR.color = new Color(blockColor.r, blockColor.g, blockColor.b, 0.40f);
        }
    }

    public void OnMouseUp()
    {
        // The block != null check makes a release without a matching spawn do nothing.
        if (GameManager.selectedShape != string.Empty && !GameManager.timerOn && GameManager.playing && block != null)
        {
            // Bigger blocks drop with a lower pitch: 1 for size 1, 0.9 for size 2 and 0.8 for any
            // other size.
            if (GameManager.selectedSize == 1)
            {
                dropSound.pitch = 1f;
            }
            else if (GameManager.selectedSize == 2)
            {
                dropSound.pitch = 0.9f;
            }
            else
            {
                dropSound.pitch = 0.8f;
            }

            block.GetComponent<Rigidbody2D>().simulated = true;
            block.GetComponent<Collider2D>().enabled = true;
            block.GetComponent<SpriteRenderer>().color = blockColor;
            // Clearing block stops Update from moving it, so physics takes over from where it was
            // released.
            block = null;

            // Selected slot 0 refills slot 1 and any other value refills slot 2, copying the
            // sprite, colour and size label from the shared next preview.
            if (GameManager.selectedSlot == 0)
            {
                slot1.srShape.sprite = Slot.srShapeNext.sprite;
                slot1.srShape.color = Slot.srShapeNext.color;
                slot1.tmpSize.text = Slot.tmpSizeNext.text;
                 
                // Shapes show at 0.30 scale in a slot and the two rectangle sprites at 0.15, the
                // same scales ShuffleNextSlot gives the preview.
                slot1.srShape.transform.localScale = new Vector3(0.30f, 0.30f, 1);

                if (slot1.srShape.sprite == sprRectangleHorizontal || slot1.srShape.sprite == sprRectangleVertical)
                {
                    slot1.srShape.transform.localScale = new Vector3(0.15f, 0.15f, 1);
                }

                slot1.SelectSlot();
            }
            else
            {
                slot2.srShape.sprite = Slot.srShapeNext.sprite;
                slot2.srShape.color = Slot.srShapeNext.color;
                slot2.tmpSize.text = Slot.tmpSizeNext.text;

                slot2.srShape.transform.localScale = new Vector3(0.30f, 0.30f, 1);

                if (slot2.srShape.sprite == sprRectangleHorizontal || slot2.srShape.sprite == sprRectangleVertical)
                {
                    slot2.srShape.transform.localScale = new Vector3(0.15f, 0.15f, 1);
                }

                slot2.SelectSlot();
            }

            dropSound.Play();
            // AddTotal is called before ShuffleNextSlot, which reads GameManager.total for its
            // every-fourth check.
            GameManager.AddTotal();

            ShuffleNextSlot();
        }
    }

    /// <summary>
    /// Rolls the next preview's shape and then its size. When total is a multiple of 4, both rolls
    /// are fixed and give a medium green box. Otherwise, a score under 10 draws a shape from 0 to
    /// 6: box and circle 2/7 each, each triangle 1/7, and no rectangles. From a score of 10 up it
    /// draws from 0 to 8, which adds each rectangle at 1/9.
    /// </summary>
    void ShuffleNextSlot()
    {
        if (GameManager.total % 4 == 0)
        {
            dice = 0;
        }
        else if (GameManager.score < 10)
        {
            dice = Random.Range(0, 7);
        }
        else
        {
            dice = Random.Range(0, 9);
        }

        // The scale is reset first so that a previous rectangle's 0.15 does not carry over to
        // other shapes.
        Slot.srShapeNext.transform.localScale = new Vector3(0.30f, 0.30f, 1);
        
        if (dice == 0 || dice == 1)
        {
            Slot.srShapeNext.sprite = sprBox;
        }
        else if (dice == 2 || dice == 3)
        {
            Slot.srShapeNext.sprite = sprCircle;
        }
        else if (dice == 4)
        {
            Slot.srShapeNext.sprite = sprTriangle;
        }
        else if (dice == 5)
        {
            Slot.srShapeNext.sprite = sprTriangleRight;
        }
        else if (dice == 6)
        {
            Slot.srShapeNext.sprite = sprTriangleLeft;
        }
        else if (dice == 7)
        {
            Slot.srShapeNext.sprite = sprRectangleHorizontal;
            Slot.srShapeNext.transform.localScale = new Vector3(0.15f, 0.15f, 1);
        }
        else
        {
            Slot.srShapeNext.sprite = sprRectangleVertical;
            Slot.srShapeNext.transform.localScale = new Vector3(0.15f, 0.15f, 1);
        }

        // The integer Random.Range leaves out its upper bound. Non-rectangles draw 0 to 4, giving
        // small 2/5, medium 2/5 and large 1/5. Rectangles draw 0 to 3, so a rectangle is never
        // large.
        if (GameManager.total % 4 == 0)
        {
            dice = 2;
        }
        else if (dice < 7)
        {
            dice = Random.Range(0, 5);
        }
        else
        {
            dice = Random.Range(0, 4);
        }
        
        if (dice == 0 || dice == 1)
        {
            Slot.srShapeNext.color = Color.cyan;
            Slot.tmpSizeNext.text = "0.5\"";
        }
        else if (dice == 2 || dice == 3)
        {
            Slot.srShapeNext.color = Color.green;
            Slot.tmpSizeNext.text = "0.75\"";
        }
        else
        {
            Slot.srShapeNext.color = Color.yellow;
            Slot.tmpSizeNext.text = "1.0\"";
        }
    }
}
