/*
 * A plain mutable holder for one pet's combat stats, filled by the constructor. AttackInterval and
 * AttackRange default to 0 when left out, and every field stays publicly writable.
 */
using EncryptionExtesions = UnityExtensions.EncryptionExtesions;


public sealed class PetModel
{
    public int Attack;
    public int Defence;
    public int HP;
    public float MoveSpeed;
    public float AttackInterval;
    public float AttackRange;

    public PetModel (int attack, int defence, int hp, float moveSpeed, float attackInterval = 0, float attackRange = 0)
    {
        Attack = attack;
        Defence = defence;
        HP = hp;

        MoveSpeed = moveSpeed;
        AttackInterval = attackInterval;
        AttackRange = attackRange;
    }
}
