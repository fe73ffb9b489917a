/*
 * Scrolls an airplane background built from a row of tiled sprite copies and seeds it with
 * barriers and items. Init scales one tile per slot to the scene height and lays the tiles from
 * the scene's left edge. Update moves the plane left every frame; each time it has covered one
 * tile width, the leftmost tile wraps to the right end, and that tile's position may receive a
 * barrier, an item or an extra passenger as a child of the plane, so they scroll with it.
 * ThrowItem spawns a service item of the same type near a character after a short delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class SRU_Airplane : MonoBehaviour
{
    /// <summary>
    /// Scroll speed in units per second, scaled by Time.smoothDeltaTime in Update.
    /// </summary>
    private const int DEFAULT_SPEED = 500;
    private SRU_Game mother;
    private Queue<SpriteRenderer> sprites;
    private int spriteCount, spriteFrame;
    private float spriteWidth, spriteScaleFactor;
    private SpriteRenderer firstSprite;

    public List<SRU_Barrier> barriers { get; set; }
    private bool spawnItem, spawnBarrier, spawnExtra;
    public int itemCounter { get; private set; }
    public int itemDistance { get; set; }
    public float itemFrequency { get; set; }
    public int barrierCounter { get; private set; }
    public int barrierDistance { get; set; }
    public float barrierFrequency { get; set; }
    public int extraCounter { get; private set; }
    private Vector3 posOffset = Vector3.zero;

    private void Update()
    {
        // airplane movement
        transform.position -= new Vector3(Time.smoothDeltaTime * DEFAULT_SPEED, 0, 0);
        
        // Each full tile width scrolled snaps the position to exactly one width past the last
        // offset, dropping the frame's overshoot, and spriteFrame counts the tiles passed.
        if (posOffset.x - transform.position.x >= spriteWidth)
        {
            spriteFrame++;
            transform.position = new Vector3(posOffset.x - spriteWidth, 0, 0);
            posOffset = transform.position;

            // hot swap sprite to end of queue
            firstSprite = sprites.Dequeue();
            // The leftmost tile jumps spriteCount widths right to become the new rightmost tile,
            // so a fixed set of tiles covers endless scrolling.
            firstSprite.transform.position += new Vector3(spriteCount * spriteWidth, 0, 0);
            sprites.Enqueue(firstSprite);

            // refresh barrier and items
            spawnBarrier = spriteFrame % barrierDistance == 0 && Random.value < barrierFrequency;
            if (spawnBarrier)
            {
                CreateBarrier(firstSprite.transform.position);
            }
            spawnItem = !spawnBarrier && spriteFrame % itemDistance == 0 && Random.value < itemFrequency;
            if (spawnItem)
            {
                CreateItem(firstSprite.transform.position);
            }
            spawnExtra = !spawnBarrier && !spawnItem && Random.value < 0.5f;
            if (spawnExtra)
            {
                CreateItem(firstSprite.transform.position, true);
            }
        }
    }

    public void Init()
    {
        mother = FindObjectOfType<SRU_Game>();
        barriers = new List<SRU_Barrier>();

        sprites = new Queue<SpriteRenderer>();
        spriteWidth = mother.spriteAirplane[0].rect.width;
        // First estimate from the sprite's rect width; scene width over tile width plus two spare
        // tiles keeps the screen covered while a tile wraps.
        spriteCount = Mathf.RoundToInt(Singleton<ScreenManager>.instance.sceneSize.x / spriteWidth) + 2;
        for (uint i = 0; i < spriteCount; i++)
        {
            GameObject spriteObj = new GameObject();
            spriteObj.name = "Sprite_" + (i < 10 ? "0" : string.Empty) + i;
            spriteObj.transform.parent = transform;
            SpriteRenderer spriteRenderer = spriteObj.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = mother.spriteAirplane[0];
            spriteRenderer.sortingLayerName = "Background";
            spriteRenderer.sortingOrder = -300;

            // Each tile is scaled to the scene height, and the width and count are then taken from
            // the scaled bounds; the loop bound re-reads spriteCount, so the scaled count decides
            // how many tiles are built, e.g. a 1920-wide scene and 800-wide tiles give round(2.4)
            // + 2 = 4.
            spriteScaleFactor = Singleton<ScreenManager>.instance.sceneSize.y / spriteObj.GetComponent<Renderer>().bounds.size.y;
            spriteObj.transform.localScale = Vector3.Scale(spriteObj.transform.localScale, new Vector3(spriteScaleFactor, spriteScaleFactor, 1));
            spriteWidth = spriteObj.GetComponent<Renderer>().bounds.size.x;
            spriteCount = Mathf.RoundToInt(Singleton<ScreenManager>.instance.sceneSize.x / spriteWidth) + 2;
            spriteObj.transform.position = new Vector3(Singleton<ScreenManager>.instance.sceneRect.xMin + i * spriteWidth, 0, 0);
            sprites.Enqueue(spriteRenderer);
        }
        posOffset = transform.position;
    }

    private void CreateBarrier(Vector3 position)
    {
        GameObject itemObj = new GameObject();
        itemObj.name = "Barrier_" + (barrierCounter < 10 ? "0" : string.Empty) + barrierCounter;
        itemObj.transform.parent = transform;
        // Barriers take the tile scale and are children of the plane, so they scroll with it.
        itemObj.transform.localScale = Vector3.Scale(itemObj.transform.localScale, new Vector3(spriteScaleFactor, spriteScaleFactor, 1));
        itemObj.transform.position = position;
        
        SRU_Barrier barrier = itemObj.AddComponent<SRU_Barrier>();
        barrier.Init(this);
        barrierCounter++;
    }

    private void CreateItem(Vector3 position, bool isExtraPassenger = false)
    {
        GameObject itemObj = new GameObject();
        itemObj.name = isExtraPassenger ? "Extra_" + (extraCounter < 10 ? "0" : string.Empty) + extraCounter : "Item_" + (itemCounter < 10 ? "0" : string.Empty) + itemCounter;
        itemObj.transform.parent = transform;
        itemObj.transform.position = position;

        SRU_Item item = itemObj.AddComponent<SRU_Item>();
        // Items are not given the tile scale; extras and normal items have separate counters for
        // their names.
        item.Init(SRU_Item.Type.RANDOM, !isExtraPassenger, isExtraPassenger);
        if (isExtraPassenger)
        {
            extraCounter++;
        }
        else
        {
            itemCounter++;
        }
    }

    public void ThrowItem(SRU_Item item, SRU_Character character)
    {
        StartCoroutine(ThrowItemRountine(item, character));
    }

    /// <summary>
    /// Waits 0.25 s, then places a new item of the given item's type 75 units right and up from the
    /// character, parented to the game object rather than the plane so it does not scroll, and
    /// passes the original item to Throw.
    /// </summary>
    private System.Collections.IEnumerator ThrowItemRountine(SRU_Item item, SRU_Character character)
    {
        yield return new WaitForSeconds(0.25f);
        GameObject serviceObj = new GameObject();
        serviceObj.name = "Service_" + (mother.servicesCounter < 10 ? "0" : string.Empty) + mother.servicesCounter;
        serviceObj.transform.parent = mother.transform;
        serviceObj.transform.localScale = Vector3.Scale(serviceObj.transform.localScale, new Vector3(spriteScaleFactor, spriteScaleFactor, 1));
        serviceObj.transform.position = character.transform.position + new Vector3(75, 75, 0);

        SRU_Item serviceItem = serviceObj.AddComponent<SRU_Item>();
        serviceItem.Init(item.type, false, false);
        serviceItem.Throw(item);
    }


}
