/*
 * A dock that polls every 0.2 seconds for colliders on layer 8 within radius 3. It opens when any
 * are found or VIP is enabled, and closes only when none remain and VIP is off. Opening and
 * closing swap animator triggers, resetting the opposite one so a stale trigger cannot replay.
 * They also start or stop this side's dust effect, passing 1 under VIP and 0 otherwise.
 */
using UnityEngine;

public class Dock : MonoBehaviour
{
    public bool RightDock;

    private Animator anim;

    public bool isOpen = false;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }


    // Start is called before the first frame update
    void Start()
    {
        this.InvokeRepeating("CheckForAstronauts", 0.2F, 0.2F);
    }

    void CheckForAstronauts()
    {

        // VIP opens the dock even with nothing nearby.
        if (GameplayManager.instance.isVipEnabled && !isOpen)
        {
            OpenDock();
        }

        Collider2D[] cols;

        // The mask 1 << 8 selects layer 8 only.
        cols = Physics2D.OverlapCircleAll(transform.position, 3, 1 << 8);
        




        if (!isOpen && cols.Length > 0)
        {
            OpenDock();
        }
        else if (isOpen && GameplayManager.instance.isVipEnabled)
        {
            GameplayManager.instance.PlayDustEffect(RightDock, 1);
        }
        else if (isOpen && cols.Length == 0 && !GameplayManager.instance.isVipEnabled)
        {
            CloseDock();
        }
    }

    void OpenDock()
    {
        anim.ResetTrigger("CloseDock");
        anim.SetTrigger("OpenDock");
        isOpen = true;

        if (GameplayManager.instance.isVipEnabled)
        {
            GameplayManager.instance.PlayDustEffect(RightDock, 1);
        } else
        {
            GameplayManager.instance.PlayDustEffect(RightDock, 0);
        }
        
    }

    void CloseDock()
    {
        anim.ResetTrigger("OpenDock");
        anim.SetTrigger("CloseDock");
        isOpen = false;
        GameplayManager.instance.StopDustEffect(RightDock);
    }
}
