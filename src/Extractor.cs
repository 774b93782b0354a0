/*
 * Runs a gathering workplace whose output scales with how many matching trees or rocks lie within
 * Range: wood producers look for Tree, and any other type looks for Rock. Start turns that count
 * into a share of BestEnviromentsAmount, capped at 1, and registers the scaled output with its
 * gold tax in GoodsManager; DestroyExtractor withdraws the same pair. Each Produce run counts
 * frame time up to ProductionTime, waits for the tax, then trades it for AmountToProduce goods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Extractor : Workplace {
  public float Range;

  public int BestEnviromentsAmount;

  Enviroment[] enviromentsToExtract;
  float percentage;

  void Awake() {
    Structure.OnInteractionDelegate += OnInteraction;
  }

  void Start() {
    Enviroment[] enviromentsToExtract = GetEnviromentsInRange(transform.position, Range, (Production.Type == GoodsType.Wood) ? EnviromentType.Tree : EnviromentType.Rock);

    // Example: 3 rocks found with BestEnviromentsAmount 5 give 0.6, while 8 found would give 1.6,
    // which is cut to 1.
    percentage = (float)enviromentsToExtract.Length / BestEnviromentsAmount;

    percentage = percentage > 1 ? 1 : percentage;

    SubscribeEnviroments(enviromentsToExtract);

    GoodsManager.SubscribeProducer(GoldTax, new Goods(Production.Type, AmountToProduce));
  }

  public void DestroyExtractor() {
    GoodsManager.UnsubscribeProducer(GoldTax, new Goods(Production.Type, AmountToProduce));
  }

  public void SubscribeEnviroments(Enviroment[] enviroments) {
    this.enviromentsToExtract = enviroments;
  }

  /// <summary>
  /// No new cycle starts while one is running or when no matching environment was found in range.
  /// </summary>
  protected override bool CanProduce() {
    if(isProducing)
      return false;

    if(enviromentsToExtract.Length <= 0)
      return false;

    return true;
  }

  protected override IEnumerator Produce() {
    isProducing = true;

    do {
      ElapsedProductionTime += Time.deltaTime;

      yield return null;
    } while(ElapsedProductionTime < ProductionTime);

    // Goods are added only when the gold tax can be paid, so the cycle waits with the timer full
    // until it can.
    while(!GoodsManager.HasInStock(GoodsType.Gold, GoldTax))
      yield return null;

    if(GoodsManager.HasInStock(GoodsType.Gold, GoldTax)) {
      GoodsManager.GetGoods(GoodsType.Gold, GoldTax);
      GoodsManager.AddGoods(Production.Type, AmountToProduce);
      isProducing = false;
      ElapsedProductionTime = 0;
    } 
  }

  protected override void OnInteraction() {
    WorkplaceWindow.Show(this);
  }

  public static Enviroment[] GetEnviromentsInRange(Vector3 position, float range, EnviromentType type) {
    // Looks only at colliders on layer 10. Returns an empty array when nothing is hit.
    Collider[] enviromentsHitted = Physics.OverlapSphere(position, range, 1 << 10);

    if(enviromentsHitted.Length <= 0)
      return new Enviroment[0];

    List<Enviroment> enviromentToExtract = new List<Enviroment>();

    for(int i = 0; i < enviromentsHitted.Length; i++) {
      // Hits without an Enviroment component, or of another type, are skipped.
      Enviroment tempEnviroment = enviromentsHitted[i].GetComponent<Enviroment>();

      if(tempEnviroment != null) {
        if(tempEnviroment.Type == type)
          enviromentToExtract.Add(tempEnviroment);
      } 
    }

    return enviromentToExtract.ToArray();
  }

  public int AmountToProduce {
    get {
      // The cast truncates: Production.Amount 10 at 0.6 yields 6, and at 0.55 yields 5.
      return (int)(Production.Amount * percentage);
    }
  }
}
