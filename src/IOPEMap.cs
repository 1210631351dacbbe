using UnityEngine;
using UnityEngine.Events;


    /// <summary>
    /// Holds no behaviour; Start and Update are empty.
    /// </summary>
    public class IOPEMap : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
              
        }

    }
