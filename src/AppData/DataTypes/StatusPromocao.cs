/*
 * Defines four named states; Nada is the default zero value.
 */
using UnityEngine;

namespace AppData.DataTypes {
    public enum StatusPromocao {
        Nada,
        Ganhou,
        Ativo,
        NaoDisponivel
    }
}
