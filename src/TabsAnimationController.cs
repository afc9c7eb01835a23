using UnityEngine;

/// <summary>
/// Контроллер анимации навесного оборудования
/// </summary>
public class TabsAnimationController : MonoBehaviour {

    /// <summary>
    /// Both references are looked up on first access and cached.
    /// </summary>
    private Animator _animator;
    private MeleeController _meleeController;

    /// <summary>
    /// Название анимации движения
    /// </summary>
    public string MovingAnimationName = "Moving";

    /// <summary>
    /// Название анимации атаки ковшом
    /// </summary>
    public string AttackAnimation = "Attack1Trigger";

    /// <summary>
    /// Аниматор
    /// </summary>
    public Animator Animator {
        get {
            return _animator ?? (_animator = GetComponent<Animator>());
        }
    }

    /// <summary>
    /// MeleeController, через который получается состояние
    /// </summary>
    public MeleeController MeleeController {
        get {
            // Searches the whole vehicle from its root, so the MeleeController may sit on any
            // child.
            return _meleeController ?? (_meleeController = transform.root.GetComponentInChildren<MeleeController>());
        }
    }

    private void Update() {
        try {
            // "Running" always mirrors the same IsMoving flag as MovingAnimationName.
            Animator.SetBool(MovingAnimationName, MeleeController.IsMoving);
            Animator.SetBool("Running",           MeleeController.IsMoving);

            if (MeleeController.IsAttacking) {
                // Set on every frame while IsAttacking is true.
                Animator.SetTrigger(AttackAnimation);
            }
        } catch (System.Exception) {
            // Logs the root name to show which vehicle lacks an Animator or MeleeController.
            Debug.Log("ERRRR "+transform.root.name);
        }
    }
}
