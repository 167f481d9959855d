/*
 * Localizes the labels of the feedback form. SetList calls Inicijalizacija and then registers the
 * seven Text fields with the base class, each wrapped in a TextStructura. OnLanguageChange first
 * calls SetFont and then sets every label from LanguageManager. For Arabic, each string is split
 * into rows that fit its RectTransform and then passed through FixArabic. Other languages receive
 * the raw strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_Feedback : LanguageBase {

    public Text supportText;
    public Text subjectText;
    public Text emailText;
    public Text describeText;
    public Text IAcceptTheTermsAndCondText;
    public Text termsAndCondText;
    public Text submitText;

    protected override void SetList()
    {
        // Inicijalizacija runs before any Add, so the seven entries go into whatever list state it
        // leaves behind.
        Inicijalizacija();

        // The entries are added in form order: support, subject, email, describe, terms
        // acceptance, terms link, submit.
        listTextStructura.Add(new TextStructura(supportText));
        listTextStructura.Add(new TextStructura(subjectText));
        listTextStructura.Add(new TextStructura(emailText));
        listTextStructura.Add(new TextStructura(describeText));   
        listTextStructura.Add(new TextStructura(IAcceptTheTermsAndCondText));  
        listTextStructura.Add(new TextStructura(termsAndCondText));    
        listTextStructura.Add(new TextStructura(submitText));

    }

    public override void OnLanguageChange()
    {
        // SetFont runs before any text is assigned, so the row splitting below works on the Text
        // components as SetFont has left them.
        SetFont();

        // The chosen language is compared against the "_ar" suffix string.
        if (LanguageManager.chosenLanguage == "_ar")
        {
            // SplitRowsManuely gets the label's rect size and the Text itself, and its result is
            // then rewritten by FixArabic; each label below follows the same two steps.
            supportText.text = GlobalVariables.SplitRowsManuely(LanguageManager.support, supportText.gameObject.GetComponent<RectTransform>().rect.size, supportText);
            supportText.text = GlobalVariables.FixArabic(supportText.text);

            subjectText.text = GlobalVariables.SplitRowsManuely(LanguageManager.subject, subjectText.gameObject.GetComponent<RectTransform>().rect.size, subjectText);
            subjectText.text = GlobalVariables.FixArabic(subjectText.text);

            emailText.text = GlobalVariables.SplitRowsManuely(LanguageManager.email, emailText.gameObject.GetComponent<RectTransform>().rect.size, emailText);
            emailText.text = GlobalVariables.FixArabic(emailText.text);

            describeText.text = GlobalVariables.SplitRowsManuely(LanguageManager.describe, describeText.gameObject.GetComponent<RectTransform>().rect.size, describeText);
            describeText.text = GlobalVariables.FixArabic(describeText.text);

            IAcceptTheTermsAndCondText.text = GlobalVariables.SplitRowsManuely(LanguageManager.iAcceptTheTermsAndCond, IAcceptTheTermsAndCondText.gameObject.GetComponent<RectTransform>().rect.size, IAcceptTheTermsAndCondText);
            IAcceptTheTermsAndCondText.text = GlobalVariables.FixArabic(IAcceptTheTermsAndCondText.text);

            termsAndCondText.text = GlobalVariables.SplitRowsManuely(LanguageManager.termsAndCond, termsAndCondText.gameObject.GetComponent<RectTransform>().rect.size, termsAndCondText);
            termsAndCondText.text = GlobalVariables.FixArabic(termsAndCondText.text);

            submitText.text = GlobalVariables.SplitRowsManuely(LanguageManager.submit, submitText.gameObject.GetComponent<RectTransform>().rect.size, submitText);
            submitText.text = GlobalVariables.FixArabic(submitText.text);
        }
        else
        {
            // Non-Arabic languages skip row splitting and shaping and copy the LanguageManager
            // strings as they are.
            supportText.text = LanguageManager.support;
            subjectText.text = LanguageManager.subject;
            emailText.text = LanguageManager.email;
            describeText.text = LanguageManager.describe;
            IAcceptTheTermsAndCondText.text = LanguageManager.iAcceptTheTermsAndCond;
            termsAndCondText.text = LanguageManager.termsAndCond;
            submitText.text = LanguageManager.submit;
        }
    }
}
