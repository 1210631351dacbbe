using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

// fixes animator who appear in middle of transition to main state

[RequireComponent(typeof(Animator))]
public class AnimatorFixer : MonoBehaviour {

   void OnEnable() {
      // Zero delta time applies the animator's current state at once on enable, without advancing
      // its time.
      GetComponent<Animator>().Update(0f);
   }

}
