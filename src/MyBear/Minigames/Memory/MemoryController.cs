/*
 * Runs a memory card minigame: each level, read from MemoryConfig, lays out a shuffled grid of
 * symbol cards plus an optional bonus "plus" card, fades them in one by one, then takes reveals
 * through OnCardRevealed while CanReveal allows them. CheckMatch compares the revealed group
 * against the card count for its symbol, clearing it on a full match or flipping it back on a
 * mismatch. A rotating reward symbol pays coins when matched, and minicards show progress inside a
 * group. When no active card remains, CheckLevelComplete pays the level reward and calls Init
 * again. The record and tutorial flag are stored in MemoryParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Generic.Extensions;
using MyBear.Config.Memory;
using MyBear.Ui.Common;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;
using Random = System.Random;

namespace MyBear.Minigames.Memory
{
	public class MemoryController : MinigameBase
	{
		private const string StatName = "MiniGame_Memo";

		// Game params
		[SerializeField] private MemoryCard _originalCard;

		// Game state
		protected override int Score
		{
			// Setting 0 resets the display instantly; any other value animates only the difference
			// from the previous score over ScoreDuration.
			get { return _score; }
			set
			{
				if (value == 0)
				{
					_textScore.SetValue(0);
				}
				else
				{
					_textScore.AddValue(value - _score, _config.ScoreDuration);
				}

				_score = value;

				// Beating the stored record marks the run as a new record, persists it through
				// MaxScore and shows the record badge.
				if (_score > MaxScore)
				{
					NewRecord = true;
					MaxScore = _score;
					_newMaxScore.SetActive(true);
				}
			}
		}

		// Game state
		protected override int MaxScore
		{
			get { return _memoryParams.MaxScore; }
			set
			{
				// Writes through to the shared MemoryParams, so the record survives beyond this
				// controller, and refreshes the label.
				_memoryParams.MaxScore = value;
				_textMaxScore.text = value.ToString();
			}
		}

		[SpaceAttribute(10)] [SerializeField] private AnimatedNumberText _textScore;
		[SerializeField] private Text _textMaxScore;
		[SerializeField] private GameObject _newMaxScore;

		[SerializeField] private AnimatedNumberText _textMoney;
		[SerializeField] private Image _imageMoney;
		[SerializeField] private UiTextCodeLocalizer _textMistakes;
		[SerializeField] private UiTextCodeLocalizer _textLevel;
		[SerializeField] private Slider _sliderProgress;

		protected override int Money
		{
			get { return _money; }
			set
			{
				// Same scheme as Score: the delta is computed before _money is overwritten, so the
				// animation adds just the change.
				var delta = value - _money;
				if (value == 0)
				{
					_textMoney.SetValue(0);
				}
				else
				{
					_textMoney.AddValue(delta, _config.MoneyDuration);
				}

				_money = value;
			}
		}

		[SpaceAttribute(10)] [SerializeField] private RectTransform _board;
		[SerializeField] private RectTransform _rowsRoot;
		[SerializeField] private RectTransform _row;
		[SerializeField] private RotatingCoin _coin;

		[SpaceAttribute(10)] [SerializeField] private Transform _rootMinicards;
		[SerializeField] private Minicard _minicard;
		[SpaceAttribute(10)] [SerializeField] private TutorialPointer _tutorialPointerPrefab;

		[SpaceAttribute(10)] [SerializeField] private ParticleSystem[] _fxLevelCompleted;

		protected override string NameForStat
		{
			get { return StatName; }
		}

		// Game params
		[SerializeField] private float _interval = 15;

		// Game state
		private int _gridRows = 2;
		private int _gridCols = 4;
		private float _cardSizeMultiplier = 1f;

		// _symbols[XX] - по символу, XX - индекс ИКОНКИ символа, YY - количество карточек с такой иконкой.
		// _symbols.Count - кол-во пар правильных ответов для конца уровня. 

		private int _mistakesLeft = 0;
		private int MistakesLeft
		{
			get { return _mistakesLeft; }
			set
			{
				_mistakesLeft = value;
				// Running out of mistakes offers an ad; Continue later restores the count to the
				// level's allowance.
				if (_mistakesLeft == 0)
				{
					OfferWatchAdd();
				}
				_textMistakes.Localize(_mistakesLeft.ToString());
			}
		}

		// Game params
		private MemoryConfig _config;
		private Random _random;
		private MemoryParams _memoryParams;
		private bool _inited;

		// Game state
		private int _score;
		private int _money;
		private int _rounds;
		private int _levelIndex;
		private int _mistakes;
		private int _pointsLevel;
		private int _moneyLevel;
		private int _mistakesSymbol;
		private int _mistakesSymbolLeft;
		private int _pointsSymbol;
		private int _moneySymbol;
		private List<int> _symbols;
		private int _plusSymbol;

		private bool _isTutorialLevel;
		private MemoryCard _tutorialCard;
		private TutorialPointer _tutorialPointer;
		private TutorialStates _tutorialState;

		private int MistakesSymbolLeft
		{
			get { return _mistakesSymbolLeft; }
			set
			{
				_mistakesSymbolLeft = value;
				// Reaching zero refills the counter and moves the reward to a new symbol, so after
				// _mistakesSymbol wrong reveals the reward relocates. Setting it to 0 directly
				// forces a fresh pick.
				if (_mistakesSymbolLeft == 0)
				{
					_mistakesSymbolLeft = _mistakesSymbol;
					SetRewardCard();
				}
			}
		}

		protected override int Rounds
		{
			get { return _rounds; }
			set
			{
				_rounds = value;
				// The tutorial level shows no level number; regular levels show Rounds + 1, so
				// round 0 displays as level 1.
				if (_isTutorialLevel)
				{
					_textLevel.GetComponent<Text>().text = string.Empty;
				}
				else
				{
					_textLevel.Localize((_rounds + 1).ToString());
				}
			}
		}

		// Game state
		private List<MemoryCard> _memoryCards;
		private List<MemoryCard> _revealedCards;
		
		private MemoryCard _rewardCard;
		private List<GameObject> _rows;
		private IDisposable _rotatingCards;

		private readonly List<Minicard> _minicards = new List<Minicard>();

		/// <summary>
		/// Gatekeeper consulted before a card may flip: blocked before the level finishes fading in
		/// (or after it completes), while a plus card is still showing, and while the tutorial
		/// pointer waits for its click.
		/// </summary>
		public bool CanReveal
		{
			get
			{
				if (!_inited)
				{
					return false;
				}

				if (_revealedCards.Any(rc => rc.IsPlus))
				{
					return false;
				}

				if (_isTutorialLevel && _tutorialState == TutorialStates.Idle)
				{
					return false;
				}

				// With fewer than two cards open, any reveal is allowed.
				if (_revealedCards.Count < 2)
				{
					return true;
				}

				var firstCardRevealedId = _revealedCards.First().Id;

				var symbolRevealsRequired = _symbols[firstCardRevealedId];

				// Further reveals are allowed only while every card so far matches the first and
				// the group is still short of that symbol's required count; with a symbol of 3
				// cards, a third reveal is allowed after two matching ones.
				return _revealedCards.Last().Id == firstCardRevealedId && _revealedCards.Count < symbolRevealsRequired;
			}
		}

		protected override void Start()
		{
			base.Start();
			_random = new Random();
			_config = ConfigProviderProxy.ConfigProvider.MemoryConfig;
			_memoryParams = GameStateProvider.GameState.MinigamesParams.MemoryParams;
			_levelIndex = 0;

			_memoryCards = new List<MemoryCard>();
			_revealedCards = new List<MemoryCard>();
			_rows = new List<GameObject>();

			_newMaxScore.SetActive(false);
			
			// The tutorial runs only until MemoryParams records it as completed.
			_isTutorialLevel = !_memoryParams.IsTutorialCompleted;

			// Assigning through the properties resets both the values and their UI labels.
			Score = 0;
			Money = 0;
			Rounds = 0;

			_textMaxScore.text = MaxScore.ToString();

			Init();
		}

		protected override void CloseGame()
		{
			base.CloseGame();
			GetComponent<MyBear.UI.View.Window>().Hide();
		}
		
		protected override void Restart()
		{
			// The end event is sent before any state is reset, so it reports the finished run.
			SendGameEndedEvent();
			
			DestroyAllCards();
			DestroyMinicards();
			
			if (_tutorialPointer != null)
			{
				Destroy(_tutorialPointer.gameObject);
			}

			_isTutorialLevel = !_memoryParams.IsTutorialCompleted;
			Rounds = 0;
			_levelIndex = 0;
			Money = 0;
			Score = 0;
			_newMaxScore.SetActive(false);

			Init();
		}

		protected override void Continue()
		{
			MistakesLeft = _mistakes;
		}

		public void OnCardRevealed(MemoryCard card)
		{
			PlaySound(DRARITEC.Audio.Sound.MemoCardFlip);

			_revealedCards.Add(card);

			// While the tutorial is active, revealing the pointed card advances it; revealing any
			// other card abandons the tutorial for this level.
			if (_isTutorialLevel && _tutorialState != TutorialStates.Completed && _tutorialState != TutorialStates.Failed)
			{
				if (_tutorialState == TutorialStates.Idle)
				{
					Destroy(_tutorialPointer.gameObject);
				}
					
				if (card == _tutorialCard)
				{
					PlayTutorial();
				}
				else
				{
					_tutorialState = TutorialStates.Failed;
					_isTutorialLevel = false;
				}
			}

			if (_rewardCard != null)
			{
				// With a reward symbol set, each reveal of a plus card or of another symbol counts
				// toward moving the reward.
				if (card.IsPlus || card.Id != _rewardCard.Id)
				{
					MistakesSymbolLeft--;
				}
			}

			CheckPlusCard();

			// Plus handling runs first; a plus card revealed after another card then reaches
			// CheckMatch as the last card and counts as a mismatch.
			if (_revealedCards.Count > 1)
			{
				CheckMatch();
			}
		}

		private void InitFromMemoryConfig()
		{
			var memoryLevel = _config.MemoryLevels[_levelIndex];

			// The grid size comes from the first interval whose level range contains the current
			// index.
			var interval = _config.Intervals.First(i => i.ContainsLevel(_levelIndex));

			_gridCols = interval.Width;
			_gridRows = interval.Height;

			_symbols = memoryLevel.Symbols;
			_mistakes = memoryLevel.Mistakes;

			_pointsLevel = memoryLevel.Points;
			_moneyLevel = memoryLevel.SoftMoney;
			_mistakesSymbol = memoryLevel.SymbolMistakes;
			_pointsSymbol = memoryLevel.SymbolPoints;
			_plusSymbol = memoryLevel.PlusCard;
			_moneySymbol = memoryLevel.SymbolMoney;

			// The index advances only after reading, and not during the tutorial or on the last
			// level, so the tutorial and the first regular level both use level 0 and the last
			// level repeats indefinitely.
			if (_levelIndex < _config.MemoryLevels.Count() - 1 &&
			    !_isTutorialLevel)
			{
				_levelIndex++;
			}
		}

		private void Init()
		{
			InitFromMemoryConfig();
			
			MistakesLeft = _mistakes;

			// Old card objects were destroyed with their rows; the lists are just emptied here
			// before the new layout.
			_memoryCards.Clear();
			_revealedCards.Clear();
			_rows.Clear();

			var shuffledNumbers = GetShuffledNumbers().ToArray();

			InstantiateCards(shuffledNumbers);

			FadeInCards();

			ResetProgressSlider();
		}

		/// <summary>
		/// Builds one entry per card: symbol index i repeated _symbols[i] times, plus one negative
		/// entry for the plus card. For _symbols [2, 3] and _plusSymbol 1 the list is [0, 0, 1, 1,
		/// 1, -1] before shuffling.
		/// </summary>
		private IEnumerable<int> GetShuffledNumbers()
		{
			var numbers = new List<int>();
			for (var i = 0; i < _symbols.Count; i++)
			{
				for (var j = 0; j < _symbols[i]; j++)
				{
					numbers.Add(i);
				}
			}

			if (_plusSymbol > 0)
			{
				numbers.Add(-_plusSymbol);
			}

			return Shuffle(numbers);
		}
		
		private IEnumerable<T> Shuffle<T>(IEnumerable<T> objs)
		{
			// Sorting by a fresh random key per element gives a random order; the result is lazy
			// and reshuffles each time it is enumerated.
			return objs.OrderBy(n => _random.Next());
		}

		private void InstantiateCards(int[] numbers)
		{
			SetCardSizeMultiplier();

			for (var i = 0; i < _gridRows; i++)
			{
				var row = Instantiate(_row, _rowsRoot);
				_rows.Add(row.gameObject);
			}

			// Filling rows from the bottom or the top is chosen at random, so a partial last row
			// may appear at either edge.
			var isFromBottom = _random.Next(2) == 1;
			var rowNumber = -1;
			for (var i = 0; i < numbers.Length; i++)
			{
				// Every _gridCols cards start a new row.
				if (i % _gridCols == 0)
				{
					rowNumber++;
				}

				var number = numbers[i];
				var row = isFromBottom ? _rows[_rows.Count - 1 - rowNumber] : _rows[rowNumber];
				var card = Instantiate(_originalCard, row.transform);
				card.GetComponent<RectTransform>().sizeDelta *= _cardSizeMultiplier;

				var isPlus = false;
				Sprite sprite;
				// A negative number marks the plus card: its positive value becomes the card Id
				// (the mistakes it grants) and a plus sprite with that value is picked at random.
				if (number < 0)
				{
					number = -number;
					isPlus = true;
					sprite = _config.SpritesPlus
						.Where(sp => sp.Value == number)
						.RandomElement()
						.Sprite;
				}
				else
				{
					sprite = _config.Images[number];
				}

				card.SetCard(number, isPlus, sprite, this);

				_memoryCards.Add(card);
			}
		}

		/// <summary>
		/// Computes one scale factor so gridRows × gridCols cards fit the board after layout
		/// padding and spacing. Example: 800×400 board, no padding, spacing 10, 2×4 grid gives
		/// cells of (800 − 30)/4 = 192.5 by (400 − 10)/2 = 195; a 200×200 card gets min(0.9625,
		/// 0.975) = 0.9625. Clamp01 means cards are shrunk but never enlarged.
		/// </summary>
		private void SetCardSizeMultiplier()
		{
			var verticalLayoutGroup = _rowsRoot.GetComponent<VerticalLayoutGroup>();
			var size = _board.rect.size - new Vector2(
					(verticalLayoutGroup.padding.horizontal),
					(verticalLayoutGroup.padding.vertical));
			size -= new Vector2(0,
				(_gridRows - 1) * verticalLayoutGroup.spacing);
			size = new Vector2(size.x, size.y / _gridRows);

			var horizontalLayoutGroup = _row.GetComponent<HorizontalLayoutGroup>();
			var rowSize = size - new Vector2(
				          (horizontalLayoutGroup.padding.horizontal),
				          (horizontalLayoutGroup.padding.vertical));
			rowSize -= new Vector2(
				(_gridCols - 1) * horizontalLayoutGroup.spacing, 0);
			rowSize = new Vector2(rowSize.x / _gridCols, rowSize.y);

			var cardRect = _originalCard.GetComponent<RectTransform>();
			var widthMultiplier = Mathf.Clamp01(rowSize.x / cardRect.sizeDelta.x);
			var heightMultiplier = Mathf.Clamp01(rowSize.y / cardRect.sizeDelta.y);

			_cardSizeMultiplier = Mathf.Min(widthMultiplier, heightMultiplier);
		}

		private void FadeInCards()
		{
			// The total fade time is split evenly, since the cards fade one after another in
			// random order.
			var duration = _config.FadeInDuration / _memoryCards.Count;

			Observable.Concat(
					Shuffle(_memoryCards).Select(card => card.FadeIn(duration)))
				.DoOnCompleted(() =>
				{
					// Once every card is visible, a reward symbol is chosen and reveals are
					// enabled.
					MistakesSymbolLeft = 0;
					
					if (_isTutorialLevel)
					{
						PlayTutorial();
					}

					_inited = true;
				})
				.Subscribe();
		}

		private void CheckMatch()
		{
			var firstCardRevealedId = _revealedCards.First()
				.Id;
			
			var symbolRevealsRequired = _symbols[firstCardRevealedId];

			// Any rotation cue from the previous partial match is stopped before deciding.
			StopAllRotations();

			if (_revealedCards.Last().IsPlus || 
			    _revealedCards.Last().Id != firstCardRevealedId)
			{
				OnMisMatch();
				return;
			}

			if (_revealedCards.Count == symbolRevealsRequired)
			{
				OnMatch();
			}
			else
			{
				// A correct but incomplete group animates the unrevealed cards and updates the
				// minicard tracker.
				RotateUnrevealedCards();
				SetMinicards();
			}
		}

		private void CheckPlusCard()
		{
			var card = _revealedCards.Last();
			if (!card.IsPlus)
			{
				return;
			}

			// The plus card's Id is the number of extra mistakes it grants.
			MistakesLeft += card.Id;



			// After the unreveal delay the plus card fades out and leaves the revealed list, which
			// unblocks CanReveal; it may be the last active card, so level completion is checked.
			Observable.Timer(TimeSpan.FromSeconds(_config.CardUnrevealDuration))
				.DoOnCompleted(() =>
				{
					var tween = card.SetNonActive(_config.CardDisappearDuration);

					tween.OnComplete(() =>
					{
						_revealedCards.Remove(card);
						CheckLevelComplete();
					});
				})
				.Subscribe()
				.AddTo(this);
		}

		private void OnMatch()
		{
			CheckSymbolReward();

			IncProgressSlider();

			// Existing minicards are first marked as all filled, then faded out.
			if (_minicards.Any())
			{
				SetMinicards();
			}
			DestroyMinicards();


			PlaySound(Sound.SFX0066_MemoCardPair);

			for (var i = 0; i < _revealedCards.Count; i++)
			{
				var tween = _revealedCards[i]
					.SetNonActive(_config.CardDisappearDuration);

				// Only the first card's tween calls OnCardsFadeOut, so the callback runs once per
				// matched group.
				if (i == 0)
				{
					tween.OnComplete(OnCardsFadeOut);
				}
			}
		}

		private void OnCardsFadeOut()
		{
			_revealedCards.Clear();

			Score += _pointsSymbol;

			// If the reward card itself was just cleared, a new reward symbol is chosen.
			if (!_rewardCard.IsActive)
			{
				MistakesSymbolLeft = 0;
			}
			CheckLevelComplete();
		}

		private void OnMisMatch()
		{
			MistakesLeft--;
			PlaySound(Sound.SFX0065_Counter);

			DestroyMinicards();

			Observable.Timer(TimeSpan.FromSeconds(_config.CardUnrevealDuration))
				.DoOnCompleted(() =>
				{
					PlaySound(Sound.MemoCardNonPair);
					// Plus cards are skipped here because their own timer removes them.
					foreach (var rc in _revealedCards.Where(rc => !rc.IsPlus))
					{
						rc.Unreveal();
					}
					_revealedCards.Clear();
				})
				.Subscribe()
				.AddTo(this);
		}

		private void CheckSymbolReward()
		{
			var card = _revealedCards.First();
			// Only a matched group of the current reward symbol pays the coin bonus.
			if (card.IsPlus ||
			    card.Id != _rewardCard.Id)
			{
				return;
			}

			var coin = Instantiate(_coin, _rewardCard.CoinSlot.position, new Quaternion(), transform);

			// When the coin arrives, the money icon pulses up to MoneyPulseScale and back, each
			// half taking half of MoneyPulseDuration, and the symbol money is added.
			coin.Move(_imageMoney.transform.position, _config.CoinDuration, () =>
			{
				DOTween.To(() => _imageMoney.transform.localScale,
						scale => { _imageMoney.transform.localScale = scale; },
						Vector3.one * _config.MoneyPulseScale,
						_config.MoneyPulseDuration / 2)
					.OnComplete(() => { DOTween.To(() => _imageMoney.transform.localScale,
							scale => { _imageMoney.transform.localScale = scale; },
							Vector3.one,
							_config.MoneyPulseDuration / 2);
					});
				AddMoney(_moneySymbol);
				Destroy(coin.gameObject);
					
				
			});
		}

		private void CheckLevelComplete()
		{
			// The level ends only when no card is active.
			if (_memoryCards.Any(x => x.IsActive))
			{
				return;
			}

			PlaySound(Sound.SFX0067_MemoLevelChange);

			if (_isTutorialLevel)
			{
				_isTutorialLevel = false;
				_memoryParams.IsTutorialCompleted = true;
				Rounds = 0;
			}
			else
			{
				Rounds++;
			}
			
			// Clearing _inited blocks reveals until the next level finishes fading in.
			_inited = false;
			AddMoney(_moneyLevel);
			Score += _pointsLevel;

			DestroyAllCards();

			// The next level waits for the longest level-complete effect to finish.
			var fxTime = 0f;
			foreach (var fx in _fxLevelCompleted)
			{
				fx.Play();
				if (fx.main.duration > fxTime)
				{
					fxTime = fx.main.duration;
				}
			}

			Observable.Timer(TimeSpan.FromSeconds(fxTime))
				.DoOnCompleted(Init)
				.Subscribe();
		}

		private void DestroyAllCards()
		{
			// Cards are children of the row objects, so destroying the rows removes them too.
			foreach (var row in _rows)
			{
				Destroy(row);
			}
		}

		private void SetRewardCard()
		{
			var lastRewardId = -1;
			if (_rewardCard != null)
			{
				lastRewardId = _rewardCard.Id;
			}

			// Candidates are active, non-plus cards of a symbol other than the current reward.
			var cards = _memoryCards
				.Where(c => c.IsActive && c.Id != lastRewardId && !c.IsPlus)
				.ToArray();
			if (cards.Length == 0)
			{
				return;
			}

			var availableSpriteNumbers = new List<int>();

			foreach (var card in cards)
			{
				if (!availableSpriteNumbers.Contains(card.Id))
				{
					availableSpriteNumbers.Add(card.Id);
				}
			}

			// If one symbol or none remains, the current reward is kept.
			if (availableSpriteNumbers.Count == 1)
			{
				return;
			}
			
			_rewardCard = cards[_random.Next(cards.Length)];
			
			PlaySound(Sound.SFX0068_CounterIn);
		}

		private void RotateUnrevealedCards()
		{
			// Unrevealed cards rotate one after another, ordered by vertical then horizontal
			// position; the subscription is kept so StopAllRotations can cancel the sequence.
			var cards = _memoryCards
				.Where(c => !c.IsRevealed)
				.OrderBy(c => c.transform.position.y)
				.ThenBy(c => c.transform.position.x)
				.ToArray();

			if (cards.Length == 0)
			{
				return;
			}

			var cardRotations = cards.Select(RotateCard);

			_rotatingCards = Observable.Concat(cardRotations)
				.Subscribe();
		}

		private void SetMinicards()
		{
			if (_minicards == null || _minicards.Count == 0)
			{
				InstantiateMinicards();
			}

			var revealedCardsCount = _revealedCards.Count;

			// Minicards beyond the number of revealed cards show in black and white. With 3
			// required and 2 revealed, only the third is grey.
			for (var i = 0; i < _minicards.Count; i++)
			{
				_minicards[i].SetBlackAndWhite(i >= revealedCardsCount);
			}
		}

		private void InstantiateMinicards()
		{
			var firstCardRevealedId = _revealedCards.First()
				.Id;
			var symbolRevealsRequired = _symbols[firstCardRevealedId];
			// Centers the column of minicards on the root: with 3 cards and _interval 15 the
			// offsets are −15, 0 and 15.
			var maxHeight = -(symbolRevealsRequired - 1) * _interval / 2;

			for (var i = 0; i < symbolRevealsRequired; i++)
			{
				var minicard = Instantiate(_minicard, _rootMinicards);
				_minicards.Add(minicard);
				
				var rt = minicard.GetComponent<RectTransform>();
				rt.anchoredPosition += Vector2.up * (maxHeight + _interval * i);

				minicard.Image.sprite = _config.Images[firstCardRevealedId];
				minicard.Fade(true, _config.MinicardFadeInDuration);
			}
		}

		private void DestroyMinicards()
		{
			for (var i = 0; i < _minicards.Count; i++)
			{
				var minicard = _minicards[i];
				// Each minicard leaves the list only when its fade-out completes.
				minicard.Fade(false, _config.MinicardFadeInDuration)
					.OnComplete(() =>
					{
						_minicards.Remove(minicard);
						Destroy(minicard.gameObject);
					});
			}
		}

		private IObservable<Unit> RotateCard(MemoryCard card)
		{
			// The rotation starts on subscription while completion is delayed by
			// CardRotationInterval, so in a Concat sequence each card starts one interval after
			// the previous.
			return Observable.Create<Unit>(obs =>
				{
					card.Rotate(_config.CardRotationDuration, _config.CardRotationAngle);

					obs.OnCompleted();
					return Disposable.Empty;
				})
				.Delay(TimeSpan.FromSeconds(_config.CardRotationInterval));
		}

		private void StopAllRotations()
		{
			if (_rotatingCards != null)
			{
				_rotatingCards.Dispose();
				_rotatingCards = null;
			}

			_memoryCards.ForEach(card => card.StopRotation());
		}

		private void IncProgressSlider()
		{
			// Each completed group advances the slider by one; ResetProgressSlider sets the
			// maximum to the number of symbols.
			var newVal = _sliderProgress.value + 1;

			DOTween.To(() => _sliderProgress.value,
					val => { _sliderProgress.value = val; },
					newVal, 0.5f);
		}

		private void ResetProgressSlider()
		{
			_sliderProgress.minValue = 0;
			_sliderProgress.maxValue = _symbols.Count;
			_sliderProgress.value = 0;
		}

		private void PlayTutorial()
		{
			if (_revealedCards.Any())
			{
				// A full group ends the tutorial; otherwise the pointer moves to another
				// unrevealed card of the same symbol, or to any non-plus card when nothing is
				// revealed.
				if (_revealedCards.Count == _symbols[_revealedCards.First().Id])
				{
					_tutorialState = TutorialStates.Completed;
					return;
				}
				
				_tutorialCard = _memoryCards.Where(mc => !mc.IsPlus && 
				                                         !_revealedCards.Contains(mc) &&
				                                         mc.Id == _revealedCards.First().Id)
					.RandomElement();

			}
			else
			{
				_tutorialCard = _memoryCards
					.Where(rc => !rc.IsPlus)
					.RandomElement();
			}

			_tutorialState = TutorialStates.FirstClick;
			_tutorialPointer = InstantiateTutorialPointer(_tutorialCard.transform.position);
			// Clicking the pointer switches to Idle, which CanReveal and OnCardRevealed treat as
			// the point where the pointed card may be revealed.
			_tutorialPointer.OnClick += () => { _tutorialState = TutorialStates.Idle; };
		}
		
		private TutorialPointer InstantiateTutorialPointer(Vector3 position)
		{
			return Instantiate(_tutorialPointerPrefab, position, new Quaternion(), transform);
		}
	}
}
