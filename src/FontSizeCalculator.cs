/*
 * Estimates text width by summing per-character widths in units of font size. It then lowers the
 * font size in steps of 10 until the text fits the box, with 40 taken off the height.
 */
using UnityEngine;

public static class FontSizeCalculator {

	public static int Calculate (string text, int startFontSize, float maxWidth, float maxHeight){

		float _result = 0;

		for(int i = 0; i < text.Length; i++){
			
			switch(text[i]){
			case '\'':
			case ',':
			case '.':
			case 'i':
			case 'j':
			case 'l':
			case '!':
			case ':':
			case ';':
				_result += 0.22f;
				break;

			case '(':
			case ')':
			case '-':
			case'f':
			case 'r':
			case 't':
			case '"':
				_result += 0.326f;
				break;

			case 'm':
			case 'w':
				_result += 0.488f;
				break;

			default:
				//maiusculas, espaços, numeros e o restante
				_result += 0.78f;
				break;
			}
		}

		// Example: "ab" sums to 1.56. At size 100 with maxWidth 100 and maxHeight 240 there are 2
		// lines, and 156 < 200, so 100 is returned. If no size above 50 fits, the first size at or
		// below 50 is returned, so 55 becomes 45.
		while(startFontSize > 50){

			Debug.Log("--> font: "+startFontSize+", _result: "+(_result * startFontSize)+", _lines: "+((maxHeight  - 40) / startFontSize));

			float myTextTotalWidth = _result * startFontSize;
			float _lines = (maxHeight  - 40) / startFontSize;

			if(myTextTotalWidth < (maxWidth * _lines)){
				return startFontSize;
			}

			startFontSize -= 10;
		}

		return startFontSize;
	}

}
