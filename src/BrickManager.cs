/*
 * Spawns, moves and removes the playfield's bricks. AddLine places a new row of up to seven bricks
 * in random free columns at the top. MoveDown lowers every brick one unit with a tween and uses
 * each brick's downCount to raise Alert, end the game or discard an item. RemoveBrick plays a
 * pooled break effect and destroys the brick. _brickList is the record all of these share, and
 * bricks leave it through the onDead callback that AddLine installs. Victory and ClearBricks empty
 * it, Victory with staggered effects and ClearBricks all at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BrickManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _mondays;

    /// <summary>
    /// Every spawned brick stays here until RemoveBrick, and counts and iteration in this class
    /// come from this list.
    /// </summary>
    private List<BrickBase> _brickList = new List<BrickBase>();

    [SerializeField]
    private NormalBrick _normalSqureBrick;
    [SerializeField]
    private NormalBrick _normalTriangleBrick;
    [SerializeField]
    private BrickBase _bonusOrigin;
    [SerializeField]
    private ItemLaserBrick _itemLaserVerticalBrick;
    [SerializeField]
    private ItemLaserBrick _itemLaserHorizontalBrick;
    [SerializeField]
    private ItemSpreadBrick _itemSpreadBrick;
    [SerializeField]
    private VacationBrick _vacationBrick;

    [SerializeField]
    private float _moveDownDuration;
    public float moveDownDuration
    {
        get
        {
            return _moveDownDuration;
        }
    }

    private bool _isEnd;
    public bool Alert { get; private set; }
    public bool isEnd
    {
        get
        {
            return _isEnd;
        }
    }

    [SerializeField]
    private Transform _effectLayout;
    [SerializeField]
    private ParticleSystem _effectBreakNormalBrickOrigin;
    /// <summary>
    /// Break effects are pooled: an idle instance is reused, and a new one is instantiated only
    /// when none is free.
    /// </summary>
    private List<ParticleSystem> _effectBreakNormalBrickList = new List<ParticleSystem> ();

    [SerializeField]
    private EffectVacation _effectVacationOrigin;
    private List<EffectVacation> _effectVacationList = new List<EffectVacation> ();

    /// <summary>
    /// The _mondays objects stay hidden until AddLine shows the ones under new normal bricks.
    /// </summary>
    void Awake()
    {
        foreach (var monday in _mondays)
        {
            monday.gameObject.SetActive(false);
        }
    }

    void Start()
    {
    }

    public int GetBrickCount()
    {
        return _brickList.Count;
    }

    /// <summary>
    /// Passing effectable false skips effects; clearing and bricks that slide out use this. Only
    /// Normal-type bricks get an effect, and a VacationBrick component on the brick selects the
    /// vacation effect and sounds.
    /// </summary>
    public void RemoveBrick(BrickBase brick, bool effectable=true)
    {
        if (effectable == true && brick.type == BrickType.Normal)
        {
            var vacation = brick.GetComponent<VacationBrick>();
            if (vacation != null)
            {
                var currentEffectBreakVacation = _effectVacationList.Find(x => x.IsPlaying == false);
                if (currentEffectBreakVacation == null)
                {
                    currentEffectBreakVacation = Instantiate(_effectVacationOrigin);
                    currentEffectBreakVacation.transform.SetParent(_effectLayout, false);
                    _effectVacationList.Add(currentEffectBreakVacation);
                }
                currentEffectBreakVacation.transform.position = brick.transform.position;
                currentEffectBreakVacation.Play();
                SFXPlayer.instance.Play("item");
                SFXPlayer.instance.Play("vacation");
            }
            else
            {
                // A reused particle system is restarted with Play, while a newly instantiated one
                // is not played explicitly here.
                var currentEffectBreakNormalBrick = _effectBreakNormalBrickList.Find(x => x.isStopped == true);
                if (currentEffectBreakNormalBrick == null)
                {
                    currentEffectBreakNormalBrick = Instantiate(_effectBreakNormalBrickOrigin);
                    currentEffectBreakNormalBrick.transform.SetParent(_effectLayout, false);
                    _effectBreakNormalBrickList.Add(currentEffectBreakNormalBrick);
                }
                else
                {
                    currentEffectBreakNormalBrick.Play();
                }
                currentEffectBreakNormalBrick.transform.position = brick.transform.position;
            }
        }
        // The brick leaves the list before Destroy because ClearBricks and VictoryRoutine loop
        // until the list is empty.
        _brickList.Remove(brick);
        Destroy(brick.gameObject);
    }

    public void AddLine(int level)
    {
        foreach (var monday in _mondays)
        {
            monday.SetActive(false);
        }

        // Free columns 0 to 6; each placed brick takes one, so no two bricks in a row share a
        // column.
        var haveToBrickCount = 7;
        var haveToPositionIndexList = new List<int>(new int[] { 0, 1, 2, 3, 4, 5, 6 });
        // Slot 0 always spawns the bonus brick. Slot 1 spawns an item with about 30% chance, split
        // 40/40/20 between vertical laser, horizontal laser and spread. Slots 2 to 6 roll for
        // normal bricks. A slot that rolls nothing leaves its column empty.
        for (int brickIndex = 0, brickCount = haveToBrickCount; brickIndex < brickCount; brickIndex++)
        {
            BrickBase brick = null;

            // bonus
            if (brickIndex == 0)
            {
                brick = Instantiate(_bonusOrigin);
            }
            else if (brickIndex == 1)
            {
                var itemPossibility = UnityEngine.Random.Range(0f, 100f);
                if (itemPossibility <= 30)
                {
                    var itemType = UnityEngine.Random.Range(0f, 100f);
                    if (0f <= itemType && itemType <= 40f)
                    {
                        brick = Instantiate(_itemLaserVerticalBrick);
                    }
                    else if (40f < itemType && itemType <= 80f)
                    {
                        brick = Instantiate(_itemLaserHorizontalBrick);
                    }
                    else if (80f < itemType && itemType <= 100f)
                    {
						brick = Instantiate(_itemSpreadBrick);
                    }
                }
            }
            else
            {
                var normalBrickOrSuperNormalBrickPossibility = UnityEngine.Random.Range(0f, 100f);
                if (brickIndex == 2)
                {
                    // Forcing the roll to 0 makes slot 2 a square brick, so every row has at least
                    // one normal brick.
                    normalBrickOrSuperNormalBrickPossibility = 0;
                }
				Func<int, bool, NormalBrick> fNormalBrick = (life, isSquare) =>
				{
					NormalBrick b = null;
					if (isSquare == true)
					{
						b = Instantiate(_normalSqureBrick);
					}
					else
					{
						b = Instantiate(_normalTriangleBrick);
					}
					b.SetLife(life);
					return b;
				};

				Func<int, VacationBrick> fVacationBrick = (life) =>
				{
					var b = Instantiate(_vacationBrick);
					b.SetLife(life);
					return b;
				};

				// Cumulative bands on a 0 to 100 roll. At level 30, a roll up to 50 gives a square
				// brick, 50 to 53 a triangle, 53 to 58 a vacation brick, and anything above leaves
				// the slot empty. Levels below 1 fall to the last branch.
				float normalBrickProbability = 0f;
				float triangleBrickProbability = 0f;
				float itemBrickProbability = 0f;
				if (1 <= level && level <= 20)
				{
					normalBrickProbability = 50f;
					triangleBrickProbability = 0f;
					itemBrickProbability = 3f;
				}
	            else if (20 < level && level <= 50)
                {
					normalBrickProbability = 50f;
					triangleBrickProbability = 3f;
					itemBrickProbability = 5f;
                }
	            else if (50 < level && level <= 100)
                {
					normalBrickProbability = 50f;
					triangleBrickProbability = 7f;
					itemBrickProbability = 5f;
                }
	            else
                {
					normalBrickProbability = 50f;
					triangleBrickProbability = 10f;
					itemBrickProbability = 5f;
                }

				if (normalBrickOrSuperNormalBrickPossibility <= normalBrickProbability)
	            {
					brick = fNormalBrick(level, true);
	            }
				else if (normalBrickProbability < normalBrickOrSuperNormalBrickPossibility && normalBrickOrSuperNormalBrickPossibility <= (normalBrickProbability + triangleBrickProbability))
	            {
					brick = fNormalBrick(level, false);
	            }
				else if ((normalBrickProbability + triangleBrickProbability) < normalBrickOrSuperNormalBrickPossibility && normalBrickOrSuperNormalBrickPossibility <= (normalBrickProbability + triangleBrickProbability + itemBrickProbability))
	            {
					// Vacation bricks start with twice the level as life, while normal bricks get
					// life equal to the level.
					brick = fVacationBrick(level * 2);
	            }
            }

            if (brick != null)
            {
                brick.transform.SetParent(transform, false);
                // A random free column is chosen; x runs from -96 to 96 in steps of 32 (column 3
                // gives 0), and new rows start at local y 128.
                int positionIndex = haveToPositionIndexList[UnityEngine.Random.Range(0, haveToPositionIndexList.Count)];
                float positionX = -96.0f + (positionIndex * 32.0f);
                brick.transform.localPosition = new Vector2(positionX, 128.0f);
                brick.posX = positionIndex;
                if (brick.type == BrickType.Normal)
                {
                    // The _mondays entry for that column is shown with a single pulse up to 1.1
                    // and back.
                    _mondays[positionIndex].SetActive(true);
                    _mondays[positionIndex].transform.localScale = Vector2.one;
                    _mondays[positionIndex].transform.DOScale(1.1f, 0.25f).SetLoops(2, LoopType.Yoyo);
                }
                haveToPositionIndexList.Remove(positionIndex);
                // Dead bricks report back here, so RemoveBrick drops them from the list and
                // destroys them.
                brick.onDead = (deadBrick) =>
                {
                    RemoveBrick(deadBrick);
                };

                _brickList.Add(brick);
            }
        }

		// Item bricks get a late sibling index so that, among this transform's children, they are
		// drawn after earlier siblings.
		foreach (var brick in _brickList)
        {
            if (brick.type == BrickType.Item)
            {
                brick.transform.SetSiblingIndex(_brickList.Count - 1);
            }
        }
	}

    /// <summary>
    /// Each call lowers every brick one world unit over moveDownDuration, with colliders off while
    /// the tween runs. Used items jump to downCount 8 so they leave after this move. Alert is
    /// cleared as the move starts. On completion, a count below 8 restores the collider, and 6 or 7
    /// sets Alert. At 8 or more, a normal brick sets isEnd and any other brick is removed without
    /// effects.
    /// </summary>
    public void MoveDown()
    {
        foreach (var brick in _brickList)
        {
            brick.downCount += 1;
            brick.SetActivate(false);
            if (brick.type == BrickType.Item)
            {
                var itemLaser = brick.GetComponent<ItemLaserBrick>();
                if (itemLaser != null && itemLaser.IsUsed == true)
                {
                    itemLaser.downCount = 8;
                }
                var itemSpread = brick.GetComponent<ItemSpreadBrick>();
                if (itemSpread != null && itemSpread.IsUsed == true)
                {
                    itemSpread.downCount = 8;
                }
            }
            Alert = false;
            brick.transform.DOMoveY(brick.transform.position.y - 1, moveDownDuration).OnComplete(() =>
            {
                if (brick.downCount < 8)
                {
                    brick.SetActivate(true);
                    if (6 <= brick.downCount)
                    {
                        Alert = true;
                    }
                }
                else
                {
                    if (brick.type == BrickType.Normal)
                    {
                        _isEnd = true;
                    }
                    else
                    {
                        RemoveBrick(brick, false);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Each pass shrinks the list through RemoveBrick, and isEnd is reset so play can start again.
    /// </summary>
    public void ClearBricks()
    {
        while (0 < _brickList.Count)
        {
            RemoveBrick(_brickList[0], false);
        }
        _isEnd = false;
    }

    /// <summary>
    /// Breaks the first remaining brick each step with a vacation effect and a hit sound, then
    /// waits delay. RemoveBrick keeps effects on, so normal bricks also get their own break effect.
    /// </summary>
    IEnumerator VictoryRoutine(float delay)
    {
        while (0 < _brickList.Count)
        {
            SFXPlayer.instance.Play("hit");
            var currentEffectBreakVacation = _effectVacationList.Find(x => x.IsPlaying == false);
            if (currentEffectBreakVacation == null)
            {
                currentEffectBreakVacation = Instantiate(_effectVacationOrigin);
                currentEffectBreakVacation.transform.SetParent(_effectLayout, false);
                _effectVacationList.Add(currentEffectBreakVacation);
            }
            currentEffectBreakVacation.transform.position = _brickList[0].transform.position;
            currentEffectBreakVacation.Play();
            RemoveBrick(_brickList[0]);
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Returns the expected length of the sequence at 0.1 s per brick; for example, 12 bricks give
    /// 1.2 s, which a caller can wait on.
    /// </summary>
    public float Victory()
    {
        float delay = 0.1f;
        float duration = _brickList.Count * delay;
        StartCoroutine(VictoryRoutine(delay));
        return duration;
    }
}
