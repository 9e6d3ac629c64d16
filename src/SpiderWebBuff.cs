/*
 * Slows its Unit by a fraction of current speed and gives back that exact amount on destroy. For
 * example, 0.5 of speed 4 takes 2. A Unit already below 0.25 speed is left alone, and the buff
 * removes itself.
 */
using UnityEngine;

public class SpiderWebBuff : Buffs
{

    public float speedPercentReduced = 0f;
    float speedTaken = 0f;
    // Use this for initialization
    public override void Start()
    {
        base.Start();
        if (this.unit.speed >= 0.25f)
        {
            this.speedTaken = this.unit.speed * this.speedPercentReduced;
            this.unit.speed -= this.speedTaken;
        }
        else
        {
            Destroy(this);
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnDestroy()
    {
        this.unit.speed += this.speedTaken;
        base.OnDestroy();
    }
}
