/*
 * Helpers over ArrayLists whose elements must be boxed ints, since any other element type makes
 * the cast throw.
 */
using System.Collections;
using UnityEngine;

public class GameDataMethods {

	public static int ContarInteiros (ArrayList listaInteiros, int valorContado) {

		int _result = 0;

		for(int i = 0; i < listaInteiros.Count; i++){
			if((int)listaInteiros[i] == valorContado){
				_result++;
			}
		}

		return _result;
	}

	public static string ArrayListIntParaString (ArrayList listaInteiros, int max = int.MaxValue){

		string _ret = "[";

		for(int i = 0; i < listaInteiros.Count && i < max; i++){
			_ret = _ret + "\""+ ((int)listaInteiros[i]).ToString() +"\"";

			// Leaves out the separator after the last item written. For example, [1, 2, 3] with
			// max 2 yields ["1", "2"].
			if(i < listaInteiros.Count-1 && i < max-1){
				_ret += ", ";
			}
		}

		_ret += "]";

		return _ret;
	}
}
