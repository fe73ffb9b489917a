/*
 * Runs the slingshot level. CreateLevel sets the lives, item count and bag count for the level,
 * places the bags, and starts a coroutine that fills a queue of items along the bottom panel.
 * NextItem dequeues the next item, makes it pressable and animates it to the sling. When that
 * animation ends, a random bag is opened as the target and input is unblocked. PYB_Item reports
 * each throw to OnItemThrown, which updates lives and achievement counters, closes the bag, and
 * then completes the level, stops at zero lives, or requeues a missed item and loads the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PYB_Game : Game
{
   /// <summary>
   /// Only items whose queue index is below this are drawn; later ones stay hidden until MoveUp
   /// brings them into the panel.
   /// </summary>
   public const int NUMBER_OF_PANEL_ITEMS_MAX = 8;
   /// <summary>
   /// Horizontal spacing between queued items; PYB_Item.MoveUpRoutine shifts an item by one such
   /// step.
   /// </summary>
   public const int ITEM_SHIFT_X = 102;

   /// <summary>
   /// Bag i is always built from prefab i, so this list needs at least as many entries as the
   /// largest numberOfBags in CreateLevel (five).
   /// </summary>
   public List<GameObject> bagPrefabs;
   /// <summary>
   /// An item's type is an index into this array, so its length sets how many item kinds can be
   /// drawn.
   /// </summary>
   public Sprite[] spriteItems;

   public string soundNameSling;
   public string soundNameOpenBag;
   public string soundNameReload;

   private AnimationManager AM;

   private Vector3 itemPanelStartPosition;
   /// <summary>
   /// Counts every item created since Reset, including requeued misses, so each item object gets a
   /// unique name; PYB_Item recognises a press on itself by comparing names.
   /// </summary>
   private int itemCounter;

   // PUBLIC
   public int numberOfItems { get; private set; }
   public int numberOfBags { get; private set; }
   public Rect fieldRect { get; private set; }

   public PYB_Slingshot slingshot { get; private set; }
   public PYB_Stewardess stewardess { get; private set; }

   public PYB_Item currentItem { get; private set; }
   public PYB_Bag currentBag { get; private set; }
   /// <summary>
   /// After Reset this is -1, meaning no target yet; otherwise it is the index in bags of the open
   /// target, which PYB_Item compares with the bag its throw lands on.
   /// </summary>
   public int currentBagIndex { get; set; }

   public Queue<PYB_Item> items { get; private set; }
   public List<PYB_Bag> bags { get; private set; }
   public Vector3[] bagStackPositions { get; private set; }

   public bool blockInput { get; set; }


   #region GAME

   public override GameType GetGameType()
   {
      return GameType.PYB;
   }

   public override void Start()
   {
      AM = FindObjectOfType<AnimationManager>();
      slingshot = FindObjectOfType<PYB_Slingshot>();
      stewardess = FindObjectOfType<PYB_Stewardess>();

      fieldRect = ScreenManager.instance.sceneRectNative;

      // Left end of the item queue; item n sits ITEM_SHIFT_X * n to the right of it.
      itemPanelStartPosition = new Vector3(fieldRect.xMin + 120f, fieldRect.yMin + 55f, 0f);

      base.Start();

      // The 100-items count is read back through AchievementHelper rather than reset per level, so
      // it accumulates across levels.
      achievementLocalValues[Achievement.PYB_100_ITEMS] = AchievementHelper.GetAchievementValue(Achievement.PYB_100_ITEMS); 
   }

   private void OnGUI()
   {
   }

   public override void LoadLevel(int level)
   {
      // Input stays blocked until the first item reaches the sling and a bag is open.
      blockInput = true;

      Reset();
      CreateLevel(level);

      base.LoadLevel(level);
   }

   public override void OnStart()
   {
      base.OnStart();
   }

   public override void OnResume()
   {
      base.OnResume();
   }

   public override void OnPause()
   {
      base.OnPause();
   }

   public override void OnInactivity(float seconds)
   {
      // Fires on whole multiples of INACTIVITY_SECONDS: it points at the open bag and prompts the
      // stewardess.
      if (seconds % INACTIVITY_SECONDS == 0f)
      {
         CreateActionIndicator(0, currentBag.transform.position + new Vector3(0f, 100f, 0f), Vector3.down, 3, null);

         stewardess.Inactivity();
      }
      base.OnInactivity(seconds);
   }

   public override void OnLevelComplete()
   {
      // Level 4 is the last level with its own settings in CreateLevel.
      if (!achievementMap[Achievement.PYB_ALL_LEVEL] && currentLevel == 4)
      {
         OnAchieve(Achievement.PYB_ALL_LEVEL);
      }

      base.OnLevelComplete();
   }

   public override void OnLevelFailed()
   {
      base.OnLevelFailed();
   }

   #endregion


   public void OnItemThrown(bool success, int index)
   {
      blockInput = true;

      if (!success)
      {
         // index is the bag the item landed near, not the target, so the wrongly hit bag is the
         // one that shakes.
         bags[index].Shake();
         OnLoseLife();
      }

      if (success)
      {
         PlaySound(SOUND_POSITIVE);
         stewardess.Success();

         // A hit breaks the miss streak and extends the hit streak; the seven-in-a-row award only
         // counts on level 2.
         achievementLocalValues[Achievement.PYB_MISS_3_TIMES] = 0;
         achievementLocalValues[Achievement.PYB_7_IN_ONE_GO]++;
         if (!achievementMap[Achievement.PYB_7_IN_ONE_GO] && currentLevel == 2 && achievementLocalValues[Achievement.PYB_7_IN_ONE_GO] >= 7)
         {
            OnAchieve(Achievement.PYB_7_IN_ONE_GO);
         }

         if (!achievementMap[Achievement.PYB_100_ITEMS])
         {
            achievementLocalValues[Achievement.PYB_100_ITEMS]++;
            AchievementHelper.SetAchievementValue(Achievement.PYB_100_ITEMS, achievementLocalValues[Achievement.PYB_100_ITEMS]);
            if (achievementLocalValues[Achievement.PYB_100_ITEMS] >= 100)
            {
               OnAchieve(Achievement.PYB_100_ITEMS);
            }
         }
      }
      else
      {
         PlaySound(SOUND_NEGATIVE);

         achievementLocalValues[Achievement.PYB_MISS_3_TIMES]++;
         if (!achievementMap[Achievement.PYB_MISS_3_TIMES] && achievementLocalValues[Achievement.PYB_MISS_3_TIMES] >= 3)
         {
            OnAchieve(Achievement.PYB_MISS_3_TIMES);
         }

         achievementLocalValues[Achievement.PYB_7_IN_ONE_GO] = 0; 
         stewardess.Fail();
      }

      // Destroy takes effect at the end of the frame, so currentItem.type is still readable below
      // when a miss is requeued.
      Destroy(currentItem.gameObject);
      currentBag.Close(success);

      // The queue can only be empty here after a hit with the last item; a miss always requeues,
      // so it never ends the level.
      if (success && items.Count == 0)
      {
         OnLevelComplete();
         return;
      }
      else if (numberOfLives == 0)
      {
         return;
      }

      if (!success)
      {
         // Passing items.Count puts the replacement at the end of the queue; with three items
         // waiting, it gets index 3, 306 units right of the panel start.
         CreateItem(items.Count, currentItem.type);
      }

      NextItem();
   }

   // PRIVATE
   private void Reset()
   {
      itemCounter = 0;
      currentBagIndex = -1;

      achievementLocalValues[Achievement.PYB_MISS_3_TIMES] = 0;
      achievementLocalValues[Achievement.PYB_7_IN_ONE_GO] = 0;

      // Every bag and item is parented to this object, so destroying the children clears the
      // previous level.
      foreach (Transform node in transform)
      {
         Destroy(node.gameObject);
      }
   }

   private void NextItem()
   {
      // Only the dequeued item gets a collider, so it alone can be pressed; the target bag is
      // chosen later by the animation's completion callback.
      currentItem = items.Dequeue();

      // MAKE ITEM ACTIVE
      currentItem.gameObject.AddComponent<BoxCollider2D>();

      // ANIMATE ITEM TO SLING POSITION
      AM.Play(currentItem.transform, "PYB_load_sling", true, OnLoadSlingAnimationCompletedEvent);

      // MOVE ITEMS UP
      foreach (PYB_Item item in items)
      {
         // Each waiting item moves one slot left and is revealed once its index drops below
         // NUMBER_OF_PANEL_ITEMS_MAX.
         item.MoveUp();
      }
   }

   // ON COMPLETED EVENTS
   private void OnLoadSlingAnimationCompletedEvent(string name, Transform transform)
   {
      int rnd = currentBagIndex;
      // Rerolls until the bag differs from the previous target; after Reset the index is -1, so
      // the first roll is always accepted.
      while (rnd == currentBagIndex)
      {
         rnd = UnityEngine.Random.Range(0, numberOfBags);
      }

      currentBagIndex = rnd;
      currentBag = bags[currentBagIndex];
      currentBag.Open();

      SoundManager.instance.Play(soundNameOpenBag);
      blockInput = false;
   }

   // CONTENT METHODS
   private void CreateItems(int level)
   {
      StartCoroutine(CreateItemsRountine(level));
   }

   private void CreateItem(int index, int type)
   {
      itemCounter++;

      GameObject item = new GameObject();
      // Zero-padded counter: the 7th item is Item_07 and the 12th is Item_12.
      item.name = "Item_" + (itemCounter < 10 ? "0" : string.Empty) + itemCounter;
      item.transform.parent = this.transform;
      item.transform.position = itemPanelStartPosition + new Vector3(ITEM_SHIFT_X * index, 0f, 0f);

      PYB_Item PYBItem = item.AddComponent<PYB_Item>();
      PYBItem.Init(index, type, index < NUMBER_OF_PANEL_ITEMS_MAX);
      items.Enqueue(PYBItem);
   }

   private void CreateBags()
   {
      bags = new List<PYB_Bag>();
      bagStackPositions = new Vector3[numberOfBags];
      for (int i = 0; i < numberOfBags; i++)
      {
         // The width is cut into numberOfBags + 3 equal slots and the bags fill the last ones.
         // With 2 bags, each slot is a fifth of the width, and the bags sit at 3/5 and 4/5 from
         // the left edge.
         bagStackPositions[i] = new Vector3(fieldRect.xMin + fieldRect.width / (numberOfBags + 3) * (i + 3), 0f, 0f);
      }

      for (int i = 0; i < numberOfBags; i++)
      {
         CreateBag(i);
      }
   }

   private void CreateBag(int index)
   {
      GameObject bagObj = (GameObject)GameObject.Instantiate(bagPrefabs[index], bagStackPositions[index], Quaternion.identity);
      bagObj.name = "Bag_" + (index < 10 ? "0" : string.Empty) + index;
      bagObj.transform.parent = this.transform;

      bags.Add(bagObj.GetComponent<PYB_Bag>());
   }

   private void CreateItemPanel()
   {
      // Builds the panel background from a sprite in the dialog sheet, centred horizontally at 10%
      // of the field height on the background layer.
      Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/Dialog");

      GameObject go = new GameObject();
      go.name = "ItemPanel";
      go.transform.parent = this.transform;
      go.transform.position = new Vector3(fieldRect.xMin + fieldRect.width * 0.5f, fieldRect.yMin + fieldRect.height * 0.1f, 0f);
      go.transform.localScale = ScreenManager.instance.spriteScale;

      SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
      spriteRenderer.sprite = sprites[3];
      spriteRenderer.sortingLayerName = "Background";
      spriteRenderer.sortingOrder = 1;
   }

   private void CreateLevel(int level)
   {
      // Passed to CreateLifeCounter; levels 0 to 4 are defined, and any other level gets one life,
      // one item and one bag.
      int numberOfLives;
      switch (level)
      {
         case 0:
            numberOfLives = 3;
            numberOfItems = 2;
            numberOfBags = 2;
            break;
         case 1:
            numberOfLives = 3;
            numberOfItems = 5;
            numberOfBags = 3;
            break;
         case 2:
            numberOfLives = 3;
            numberOfItems = 7;
            numberOfBags = 4;
            break;
         case 3:
            numberOfLives = 3;
            numberOfItems = 10;
            numberOfBags = 5;
            break;
         case 4:
            numberOfLives = 3;
            numberOfItems = 15;
            numberOfBags = 5;
            break;
         default:
            numberOfLives = 1;
            numberOfItems = 1;
            numberOfBags = 1;
            break;

      }

      // Bags come first because throws and the target choice read bags and bagStackPositions.
      CreateBags();
      CreateItems(level);
      CreateLifeCounter(numberOfLives);
   }

   private IEnumerator NextItemRoutine()
   {
      yield return new WaitForSeconds(0.25f);
      NextItem();
   }

   private IEnumerator CreateItemsRountine(int level)
   {
      int type = -1;
      int oldType = -1;

      items = new Queue<PYB_Item>();
      for (int i = 0; i < numberOfItems; i++)
      {
         // Redraws until the type differs from the previous item's, so neighbours never share a
         // sprite.
         while (type == oldType)
         {
            type = UnityEngine.Random.Range(0, spriteItems.Length);
         }

         oldType = type;

         CreateItem(i, type);
         // Items up to index 8 appear 0.25 s apart; later ones, created hidden, wait only a frame
         // each.
         if (i <= NUMBER_OF_PANEL_ITEMS_MAX)
         {
            yield return new WaitForSeconds(0.25f);
         }
         else
         {
            yield return null;
         }
      }

      StartCoroutine(NextItemRoutine());
   }


}
