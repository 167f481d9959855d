using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Sastoji se od objekta tipa Line koji se sastoji od pitanja, liste objekata tipa Answer sa svakim pitanjem vezanih za po jedan odgovor i familije StoryLine 
/// koje se tachu listeResponses i koje se prikazuju ovisno koji je odgovor odabran.
/// </summary>
public class Choices : StoryItem
{
    private Answer selectedAnswer;

    public Line question;
    public List<Answer> listAnswers;
    public List<Response> listResponses;

    public Choices()
    {
        // question starts null until filled in.
        question = null;
        selectedAnswer = null;

        listAnswers = new List<Answer>();
        listResponses = new List<Response>();

        type = GlobalEnum.StoryItemType.Choices;
    }

    /// <summary>
    /// Postavlja se odgovor pomocu indeksa za niz.
    /// </summary>
    /// <param name="index">Indeks za niz</param>
    public void SetAnswer(int index)
    {
        // index must be within listAnswers, or an ArgumentOutOfRangeException is thrown.
        SetAnswer(listAnswers[index]);
    }

    /// <summary>
    /// Postavlja se odgovor pomocu parametra odgovora
    /// </summary>
    /// <param name="answer"></param>
    public void SetAnswer(Answer answer)
    {
        selectedAnswer = answer;
    }


    /// <summary>
    /// Dohvatanje odabranog odgovora.
    /// </summary>
    /// <returns></returns>
    public Answer GetAnswerSelected()
    {
        // When no answer is set, the story book's current index fills it in. A negative index
        // leaves it unset and null is returned.
        if (selectedAnswer == null && GlobalVariables.storyBook.GetCurrentAnswerIndex() >= 0)
        {
            SetAnswer(GlobalVariables.storyBook.GetCurrentAnswerIndex());
        }

        return selectedAnswer;
    }


    /// <summary>
    /// Dohvatanje indeksa odabranog odgovora.
    /// </summary>
    /// <returns></returns>
    public int GetAnswerIndex()
    {
        try
        {
            // IndexOf gives -1 when selectedAnswer is null or not in listAnswers.
            return listAnswers.IndexOf(selectedAnswer);
        }
        catch
        {
            return -1;
        }
    }

    /// <summary>
    /// Dohvathanje Response-a u odnosu na odabrani odgovor.
    /// </summary>
    /// <returns></returns>
    public Response GetResponse()
    {
        // Reads selectedAnswer directly, without the story-book lookup in GetAnswerSelected, so an
        // answer must be set first. idResponse must be a valid index into listResponses.
        int index = selectedAnswer.idResponse;
        return listResponses[index];
    }

    /// <summary>
    /// Dohvatanje pitanja.
    /// </summary>
    /// <returns></returns>
    public Line GetQuestion()
    {
        return question;
    }
}
