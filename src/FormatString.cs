/*
 * Parses strings shaped like day/month/year hours:minutes and turns them into Portuguese text. The
 * result is either the weekday name or the time left until that moment, measured against the local
 * clock.
 */
using System;
using UnityEngine;
public static class FormatString {

	public static string PegaDiaDaSemana(string data){

		// A missing or non-numeric field makes the index or int.Parse throw, and an impossible
		// date makes the DateTime constructor throw.
		String[] _split = data.Split(new char[]{'/',' ',':'});
		int _dia = int.Parse(_split[0]);
		int _mes = int.Parse(_split[1]);
		int _ano = int.Parse(_split[2]);

		int _horas = int.Parse(_split[3]);
		int _minutos = int.Parse(_split[4]);

		DateTime _inicio = new DateTime(_ano, _mes, _dia, _horas, _minutos, 0);

		string _result = _inicio.DayOfWeek.ToString();

		switch (_result){
		case "Monday":
			return "Segunda-feira";
		case "Tuesday":
			return "Terça-feira";
		case "Wednesday":
			return "Quarta-feira";
		case "Thursday":
			return "Quinta-feira";
		case "Friday":
			return "Sexta-feira";
		case "Saturday":
			return "Sábado";
		// Only Sunday reaches this case.
		default:
			return "Domingo";
		}
	}

	public static string TempoParaPartida(string dataPartida){

		string _result = string.Empty;

		string[] _split = dataPartida.Split(new char[]{'/',' ',':'});
		int _dia = int.Parse(_split[0]);
		int _mes = int.Parse(_split[1]);
		int _ano = int.Parse(_split[2]);
		int _horas = int.Parse(_split[3]);
		int _minutos = int.Parse(_split[4]);

		DateTime _inicio = new DateTime(_ano, _mes, _dia, _horas, _minutos, 0);
		TimeSpan _tempo = (_inicio - DateTime.Now);

		// A time up to 90 minutes in the past counts as started, and anything older counts as
		// finished.
		if(_tempo.TotalMilliseconds < 0){
			if(_tempo.TotalMinutes < -90){
				_result = "finalizada";
			}else{
				_result = "iniciada";
			}
		}else if(_tempo.TotalHours >= 24){
			// Anything from exactly 1 day up to just under 2 days uses the singular.
			if(_tempo.Days > 1){
				_result = _tempo.Days+" dias";
			}else{
				_result = _tempo.Days+" dia";
			}
		}else if(_tempo.TotalMinutes >= 60){
			// Example: 2 h 5 min 40 s left gives "2:05 horas", because seconds are dropped.
			_result = _tempo.Hours+":"+_tempo.Minutes.ToString("00")+" horas";
		}else{
			_result = _tempo.Minutes.ToString("00")+" minutos";
		}

		return _result;
	}
}
