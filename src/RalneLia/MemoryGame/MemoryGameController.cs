/*
 * Runs a memory card game driven by card notifications. BeginGame builds a shuffled board of value
 * pairs for the selected difficulty and hands sprites to the UI board. Clicks pass through
 * engagedCards, which tracks each card from click through open, closing or matched. When two cards
 * are open, their values in level decide match or no match, and matched cards count toward the
 * win. A card leaves the dictionary when it finishes closing, which frees it to be clicked again.
 */
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.MemoryGame {
   public class MemoryGameController : GameControllerBase {
      private enum CardState {
         none,
         clicked,
         open,
         closing,
         matched
      }

      public enum MemoryGameDificulty {
         NONE,
         easy,
         medium,
         hard
      }

      [SerializeField] private UIBoard uiBoard;

      [SerializeField] private MemoryGameShopItemData defaultPackage;

      [Header("Sound"), SerializeField] private SoundEvent shopSelectEvent;
      [SerializeField] private SoundEvent difficultySelectEvent;
      [SerializeField] private SoundEvent firstCardFlipEvent;
      [SerializeField] private SoundEvent matchEvent;
      [SerializeField] private SoundEvent noMatchEvent;
      [SerializeField] private SoundEvent gameOverEvent;

      /// <summary>
      /// Cards currently in play, keyed by 1D index; a card that is absent is face down and
      /// clickable.
      /// </summary>
      private Dictionary<int, CardState> engagedCards = new Dictionary<int, CardState>();

      private uint[,] level;

      private MemoryGameShopItemData currentPackage;

      protected override void OnEnable() {
         base.OnEnable();

         Notifications.Instance.Register("memoryGame_CardClicked", OnCardClicked);
         Notifications.Instance.Register("memoryGame_CardWillClose", CardWillClose);
         Notifications.Instance.Register("memoryGame_CardDidOpen", CardDidOpen);
         Notifications.Instance.Register("memoryGame_CardDidClose", OnCardDidClose);
         Notifications.Instance.Register("memoryGame_CardMatched", MemoryCardMatched);
      }

      protected override void OnDisable() {
         base.OnDisable();

         Notifications.Instance.Unregister("memoryGame_CardClicked", OnCardClicked);
         Notifications.Instance.Unregister("memoryGame_CardWillClose", CardWillClose);
         Notifications.Instance.Unregister("memoryGame_CardDidOpen", CardDidOpen);
         Notifications.Instance.Unregister("memoryGame_CardDidClose", OnCardDidClose);
         Notifications.Instance.Unregister("memoryGame_CardMatched", MemoryCardMatched);
      }

      /// <summary>
      /// A payload of another type leaves currentPackage null.
      /// </summary>
      protected override void ShopItemSelected(object payload) {
         base.ShopItemSelected(payload);

         var item = payload as MemoryGameShopItemData;
         currentPackage = item;
      }

      /// <summary>
      /// Exposes the difficulty sound's Post as the mode select action.
      /// </summary>
      protected override System.Action ModeSelectAction {
         get { return difficultySelectEvent.Post; }
      }

      protected override System.Action ShopOpenedAction {
         get { return shopSelectEvent.Post; }
      }

      /// <summary>
      /// Ignores a card already engaged, and any click while two cards are clicked or open. Cards
      /// still closing don't count, so a new pick can start while a failed pair flips back.
      /// </summary>
      private void OnCardClicked(object payload) {
         int index = (int)payload;

         if(engagedCards.ContainsKey(index)) {
            return;
         }

         if(engagedCards.Count(o => o.Value == CardState.clicked || o.Value == CardState.open) >= 2) {
            return;
         }

         engagedCards[index] = CardState.clicked;

         Notifications.Instance.Dispatch("memoryGame_openCard", index);
      }

      private void CardDidOpen(object payload) {
         int index = (int)payload;

         engagedCards[index] = CardState.open;

         // Once two cards are open their values are compared; a single open card just plays the
         // first flip sound.
         KeyValuePair<int, CardState>[] openedCards = engagedCards.Where(o => o.Value == CardState.open).ToArray();
         if(openedCards.Length == 2) {
            int index0 = openedCards[0].Key;
            int index1 = openedCards[1].Key;

            int x;
            int y;

            // Maps an index to [x, y] with height as the second dimension: height 4 and index 6
            // give x 1, y 2.
            To2D(index0, level.GetLength(1), out x, out y);
            uint value0 = level[x, y];
            To2D(index1, level.GetLength(1), out x, out y);
            uint value1 = level[x, y];
            bool match = value0 == value1;

            // Both cards get the same result message; matched cards are then marked through
            // MemoryCardMatched.
            string msg = match ? "memoryGame_CardMatched" : "memoryGame_CardNoMatch";
            Notifications.Instance.Dispatch(msg, index0);
            Notifications.Instance.Dispatch(msg, index1);
            if(match) {
               matchEvent.Post();
            } else {
               noMatchEvent.Post();
            }
         } else {
            firstCardFlipEvent.Post();
         }
      }

      private void CardWillClose(object payload) {
         int index = (int)payload;

         engagedCards[index] = CardState.closing;
      }

      private void OnCardDidClose(object payload) {
         int index = (int)payload;

         engagedCards.Remove(index);
      }

      private void MemoryCardMatched(object payload) {
         int index = (int)payload;

         engagedCards[index] = CardState.matched;

         // The game is won once every cell of level is matched, for example 12 matched cards on a
         // 4 by 3 board.
         if(engagedCards.Count(o => o.Value == CardState.matched) >= level.Cast<uint>().Count()) {
            WinGame();
         }
      }

      private void WinGame() {
         gameOverEvent.Post();

         EndGame(null, false, null);
      }

      public override void BeginGame() {
         base.BeginGame();

         // Modes 0, 1 and 2 map to easy, medium and hard with matching bun data; any other mode
         // builds nothing.
         if(gameModel.GameData.GameIdentity.SelectedGameMode == 0) {
            CreateGame(currentPackage.package, MemoryGameDificulty.easy);
            Notifications.Instance.Dispatch("Bun data changed",
               gameModel.GameData.GetQualifiedGameIdentity<MemoryGameIdentity>().easyBunData);
         } else if(gameModel.GameData.GameIdentity.SelectedGameMode == 1) {
            CreateGame(currentPackage.package, MemoryGameDificulty.medium);
            Notifications.Instance.Dispatch("Bun data changed",
               gameModel.GameData.GetQualifiedGameIdentity<MemoryGameIdentity>().mediumBunData);
         } else if(gameModel.GameData.GameIdentity.SelectedGameMode == 2) {
            CreateGame(currentPackage.package, MemoryGameDificulty.hard);
            Notifications.Instance.Dispatch("Bun data changed",
              gameModel.GameData.GetQualifiedGameIdentity<MemoryGameIdentity>().hardBunData);
         }
      }

      private void CreateGame(MemoryGamePackage package, MemoryGameDificulty difficulty) {
         // Clears leftover card states from a previous round before the new board replaces level.
         engagedCards.Clear();

         BoardSize boardSize = GetBoardSize(difficulty);
         level = CreateBoard(boardSize);

         Sprite[] sprites = MakeSpriteArray(level, package);

         uiBoard.MakeBoard(boardSize, sprites, package.cardBackground);
      }

      private uint[,] CreateBoard(BoardSize boardSize) {
         uint[,] board = new uint[boardSize.width, boardSize.height];

         int cardCount = boardSize.width * boardSize.height;
         // Values i / 2 give each value twice, so 12 cards yield 0 to 5 in pairs; a random sort
         // then shuffles them.
         IEnumerator<uint> enumerator = Enumerable.Range(0, cardCount)
            .Select(i => (uint)i / 2).OrderBy(_ => Random.value).GetEnumerator();

         // The board is filled with y innermost, the same order as To1D and as foreach over the
         // array, so card index i gets the i-th value here.
         for(int x = 0; x < boardSize.width; ++x) {
            for(int y = 0; y < boardSize.height; ++y) {
               enumerator.MoveNext();
               board[x, y] = enumerator.Current;
            }
         }

         return board;
      }

      private Sprite[] MakeSpriteArray(uint[,] level, MemoryGamePackage package) {
         // Package items are shuffled so that value v picks a random item; the package needs more
         // items than the largest value.
         MemoryGamePackage.PackageItem[] packageItems = package.items.OrderBy(_ => Random.value).ToArray();
         List<Sprite> sprites = new List<Sprite>();
         foreach(uint v in level) {
            // The first card of a pair in board order shows the piece, and the second shows its
            // counterpart.
            if(sprites.Contains(packageItems[v].piece)) {
               sprites.Add(packageItems[v].counterpart);
            } else {
               sprites.Add(packageItems[v].piece);
            }
         }

         return sprites.ToArray();
      }

      private BoardSize GetBoardSize(MemoryGameDificulty dificulty) {
         if(dificulty == MemoryGameDificulty.easy) {
            return gameModel.GameData.GetQualifiedGameIdentity<MemoryGameIdentity>().easyBoard;
         } else if(dificulty == MemoryGameDificulty.medium) {
            return gameModel.GameData.GetQualifiedGameIdentity<MemoryGameIdentity>().mediumBoard;
         } else if(dificulty == MemoryGameDificulty.hard) {
            return gameModel.GameData.GetQualifiedGameIdentity<MemoryGameIdentity>().hardBoard;
         }

         // NONE falls through to a new default BoardSize.
         return new BoardSize();
      }

      /// <summary>
      /// Builds a row-major index with y inner: x 1, y 2 and height 4 give 6.
      /// </summary>
      private int To1D(int x, int y, int height) {
         return y + (x * height);
      }

      private void To2D(int index, int height, out int x, out int y) {
         x = index / height;
         y = index % height;
      }
   }
}
