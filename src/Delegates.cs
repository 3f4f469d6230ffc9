/*
 * Declares shared callback signatures in the Delegates namespace, used to hand results such as
 * text, textures, JSON nodes, lists and success flags back from asynchronous work.
 */
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using SimpleJSON;

namespace Delegates {

    public delegate void IntDelegate(int a);

    public delegate void IntBoolDelegate(int a, bool b);

    public delegate void TwoIntDelegate(int a, int b);

    public delegate void ListDelegate<T>(List<T> a);

    public delegate void ArrayListDelegate(ArrayList lista);

    public delegate void EmptyDelegate();

    /// <summary>
    /// WebserviceRequest passes both reply text and error messages through this, marking errors
    /// with a leading '! '.
    /// </summary>
    public delegate void StringDelegate(string a);

    public delegate void TwoStringDelegate(string a, string b);

    public delegate void ThreeStringDelegate(string a, string b, string c);

    /// <summary>
    /// Takes any Texture; WebserviceRequest calls it with the downloaded texture, or with null when
    /// the request fails.
    /// </summary>
    public delegate void Texture2DDelegate(Texture a);

    public delegate void BoolDelegate(bool a);

    public delegate void BoolStringDelegate(bool a, string b);

    public delegate void JSONNodeDelegate(JSONNode json);

    public delegate void BoolThreeStringDelegate(bool a, string b, string c, string d);

    public delegate void BaresDelegate(bool sucesso, string mensagem);

    public delegate void ObjetoBaresDataDelegate(ObjetoBaresData bar);

    public delegate void RankingDelegate(bool temMais, bool erro);

    public delegate void SpriteDelegate(Sprite a);

    public delegate void ConvitesLigasDelegate(List<LigasConvitesData> listaConvites, bool erro);

    public delegate void RankingReturnDelegate(ArrayList lista, string mes, bool temMais);

    public delegate void MensagemDelegate(Mensagens.MensagemServidor mensagem);

}
