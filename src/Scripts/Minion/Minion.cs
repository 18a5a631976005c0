/*
 * Drives one minion's body animation and its two weapon sprites, a normal weapon and an enlarged
 * fury weapon, through idle, run, rest, fury, death and revive states. Init must run first,
 * because it records whether the minion is an enemy and sizes the fury sprite that later calls
 * show or hide. Most state changes stop and reset the body Animation before looping a new clip.
 * Weapon clips play on the weapon sprites' own Animation components.
 */
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class Minion : MonoBehaviour
{
    [SerializeField] private UISprite m_weapon;
    [SerializeField] private UISprite m_weaponFury;

    private bool m_isEnemy;

    private string[] m_randomDie = new string[] { "Minion_Die", "Minion_Die1", "Minion_Die2" };

    public void Init(bool isEnemy)
    {
        m_isEnemy = isEnemy;

        m_weapon.MakePixelPerfect();

        if (m_weaponFury != null)
        {
            m_weaponFury.MakePixelPerfect();
            // The fury weapon is scaled to 1.5 times its pixel-perfect size, so a 40×60 sprite
            // becomes 60×90. The int casts drop any fraction.
            m_weaponFury.width = (int)(1.5f*m_weaponFury.width);
            m_weaponFury.height = (int)(1.5f * m_weaponFury.height);
            m_weaponFury.enabled = false;
        }
    }

    public void Idle(RPS type)
    {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Reset();

        if (m_isEnemy)
        {
            // Enemies use their own idle clip when the Animation has one and otherwise fall back
            // to the shared second idle clip.
            if (GetComponent<Animation>()["Enemy_Idle"] != null)
                GetComponent<Animation>().Loop(1f, "Enemy_Idle");
            else
                GetComponent<Animation>().Loop(1f, "Minion_Idle2");
        }
        else
        {
            GetComponent<Animation>().Loop(1f, "Minion_Idle");
            m_weaponFury.enabled = false;
            m_weapon.enabled = false;
        }

        // The weapon sprite is set from the lowercased RPS name even while it is hidden, so it is
        // ready when Run or Rest enables it.
        m_weapon.SetSprite(string.Format("weapon_{0}", type.ToString().ToLower()));
    }
    public void Run(float speed)
    {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Reset();

        // Playback speed scales with movement speed, so a speed of 250 loops the run clip at 0.5.
        GetComponent<Animation>().Loop(speed / 500f , "Minion_Run");
        m_weapon.enabled = true;
        m_weaponFury.enabled = false;

        m_weapon.GetComponent<Animation>().PlayWithSpeedup(3f, "Minion_Reset");
    }

    public void Rest()
    {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Reset();

        GetComponent<Animation>().Loop(1f, "Minion_rest");
        m_weapon.enabled = true;
        m_weaponFury.enabled = false;
    }

    public void Fury()
    {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Reset();

        GetComponent<Animation>().Loop(1f, "Minion_Fury");
        m_weapon.enabled = false;
        m_weaponFury.enabled = true;
        // The fury sprite name pads the profile's fury level to two digits, so level 3 gives
        // "fury03".
        m_weaponFury.SetSprite(string.Format("fury{0:00}", Service.Get<ProfileService>().Self.furyLevel));

        m_weaponFury.GetComponent<Animation>().PlayWithSpeedup(3f, "Minion_Reset");
    }

    public void Die()
    {
        if (m_isEnemy)
        {
            GetComponent<Animation>().Stop();

            if (GetComponent<Animation>()["Enemy_Die"] != null)
                GetComponent<Animation>().PlayWithSpeedup(2f, "Enemy_Die");
            else
                GetComponent<Animation>().PlayWithSpeedup(2f, m_randomDie[Random.Range(0, m_randomDie.Length)]);
        }
        else
        {
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().PlayWithSpeedup(2f, m_randomDie[Random.Range(0, m_randomDie.Length)]);
        }
    }

    public void Revive()
    {
        this.StartTask(ReviveCoroutine());
    }

    public void ChangeWeapon(RPS type)
    {
        m_weapon.SetSprite(string.Format("weapon_{0}", type.ToString().ToLower()));
        if (m_weapon.GetComponent<Animation>().isPlaying)
            m_weapon.GetComponent<Animation>().Blend("Minion_Change");
        else
            m_weapon.GetComponent<Animation>().Play("Minion_Change");
    }

    public void ChangeWeaponColor(Color color)
    {
        m_weapon.color = color;
    }

    public void Attack()
    {
        if (m_weapon.enabled)
            m_weapon.GetComponent<Animation>().PlayWithSpeedup(3f, "Minion_Attack");
        else
            m_weaponFury.GetComponent<Animation>().PlayWithSpeedup(3f, "Minion_Attack");
    }

    /// <summary>
    /// Plays the idle clip for 0.05 seconds, then stops and hands over to Rest, which restarts the
    /// animation and shows the normal weapon.
    /// </summary>
    private IEnumerator ReviveCoroutine()
    {
        GetComponent<Animation>().Play("Minion_Idle");
        yield return new WaitForSeconds(0.05f);

        GetComponent<Animation>().Stop();
        Rest();
    }
}
