using UnityEngine;
 using System.Collections;
 using System.Collections.Generic;
 
 /// <summary>
 /// Watches typed text and finishes the current level when a code is typed; it needs a GameManager
 /// on the same object.
 /// </summary>
 public class CheatCode : MonoBehaviour
 {
     const int size = 32;	// Length of our combo key/buffer
     Queue<char> buffer;		// Instance of our combo key
     
     void Start()			// The beginning of our game
     {
         buffer = new Queue<char>(size);	// Create the 32 limit buffer after the game starts
    }
     
     void KeyPress(char c)
     {
         string[] codes = new string[] {"PHIME","DALEHD" };		// A list of keys as a string array
         
         buffer.Enqueue(c);		// Give the char and insert it into our buffer.
             
         // The queue holds the last 32 characters, so a code of 32 characters or fewer is still
         // found at the end.
         if (buffer.Count > size)	// Keep at most 32 chars, equal to our buffer size
            buffer.Dequeue();	// Delete the oldest key
                 
         // Upper-casing makes the codes match however they are typed.
         string input = new string(buffer.ToArray()).ToUpper();	// Read the buffer as an upper-case string
              
         // Finish the current level when one of the codes has been typed
         foreach (string code in codes)
         {
             // The code only has to end the buffer, so earlier typing does not matter; e.g.
             // "xxphime" matches.
             if(input.EndsWith(code)) // When the ending of our combo key matches from our list of secret code..
                 GetComponent<GameManager>().levelFinished = true;
         }
     }
     
     void Update()		// Every frame, update character input method
     {
         // inputString carries this frame's typed characters; backspace and Enter/Return are
         // dropped so they cannot break a sequence.
         foreach (char c in Input.inputString)
         {
             // Skip Backspace characters
             if (c == "\b"[0]) continue;
 
             if (c == "\n"[0] || c == "\r"[0])
                continue;	// Skip those funky Return or Enter buttons
 
             KeyPress(c);	// Feed the character to the combo buffer
         }
     }
 }
