using UnityEngine;

public class ShowCredit : MonoBehaviour
{
    public GameObject menus;
    public GameObject text;
    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void hideMenu() {
        // Only active animators under menus, including its own, receive the trigger; the name must
        // match an Animator parameter.
        foreach (var animator in menus.GetComponentsInChildren<Animator>()) {
            animator.SetTrigger("reverse");
        }
        text.SetActive(true);
    }

    public void hideCredit() {
        text.SetActive(false);
        foreach (var animator in menus.GetComponentsInChildren<Animator>()) {
            animator.SetTrigger("end");
        }
    }

    
}
