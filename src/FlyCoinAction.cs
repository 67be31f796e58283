/*
 * Plays a coin reward. Coins are rented from a pool, spawned at a start point every 0.1 seconds,
 * and flown to the position held in coinBtnPosValue, and each one adds its share to playerGold
 * when it arrives. Init builds and preloads the pool on first use. When the stream completes or is
 * cancelled, gold is set to exactly the starting value plus the amount, so rounding leftovers and
 * unfinished coins still count.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;

[CreateAssetMenu(fileName = "FlyCoinAction", menuName = "Data/Action/FlyCoinAction", order = 0)]
public class FlyCoinAction : ScriptableObject
{
    public int preloadNum = 10;
    public CoinFly coinPrefab;

    public ObjectPooler<CoinFly> coinPool;
    public IntValue playerGold;
    public PositionValue coinBtnPosValue;

    void Init()
    {
        if(coinPool == null)
        {
            coinPool = new ObjectPooler<CoinFly>(coinPrefab, null);

            // Creates preloadNum coins in the background, one per frame, and Subscribe is what
            // starts the preload.
            coinPool.PreloadAsync(preloadNum, 1).Subscribe();
        }
    }

    public System.IObservable<Unit> FlyObsevable(int amount, Transform parent, Vector3 startPos) {
        Init();

        var initGold = playerGold.prop.Value;
        var coinUnit = GetCoinUnit(amount);
        // Example: amount 100 with a divisor of 12 gives coinUnit 8 and 12 coins carrying 96, and
        // the final assignment adds the remaining 4.
        var coinNum = Mathf.FloorToInt( (float) amount / coinUnit);

        return Observable.Take(Observable.Interval(System.TimeSpan.FromSeconds(0.1f)), coinNum)
            .SelectMany(i => {
                return FlyOutOb(parent, startPos);
            })
            .TakeUntilDisable(parent)
            .Do(coin =>
            {
                OnReach(coin , coinUnit);
            })
            .DoOnCompleted(() =>
            {
                // This assigns rather than adds, replacing the per-coin increments with the exact
                // total.
                playerGold.prop.Value = initGold + amount;
            })
            .DoOnCancel(() =>
            {
                playerGold.prop.Value = initGold + amount;
            })
            .Select(_ => Unit.Default)
            .LastOrDefault();
    }

    System.IObservable<CoinFly> FlyOutOb(Transform parent, Vector3 startPos) {
        
        var newCoin = GetNewCoin(  parent ,  startPos);
        var btnPos = coinBtnPosValue.prop.Value;

        return newCoin.FlyOutCoroutine(btnPos)
            .ToObservable()
            .Select( _ => newCoin)
            .DoOnCancel(() =>
            {
                newCoin.gameObject.SetActive(false);
            });
    }

    int GetCoinUnit(int amount) {
        int unitRangeMin = 10;
        int unitRangeMax = 15;

        // Random.Range with ints excludes the maximum, so the divisor is between 10 and 14.
        int unitRandom = Random.Range(unitRangeMin, unitRangeMax);

        return Mathf.Max(1 ,amount / unitRandom);
    }

    void OnReach(CoinFly newCoin, int amount ) {
        coinPool.Return(newCoin);
        playerGold.prop.Value += amount;
    }

    CoinFly GetNewCoin(Transform parent, Vector3 startPos) {
        var newCoin = coinPool.Rent();
        newCoin.transform.SetParent(parent, false);
        newCoin.transform.position = startPos;
        newCoin.transform.localRotation = Quaternion.identity;
        newCoin.transform.localScale = Vector3.one;

        return newCoin;
    }
}
