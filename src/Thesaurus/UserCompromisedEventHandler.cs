/*
 * Callback shape, a sender plus plain EventArgs, for user-compromised notices.
 */
using System;

namespace TalvoDex.Thesaurus
{
    public delegate void UserCompromisedEventHandler(object sender, EventArgs e);
}
