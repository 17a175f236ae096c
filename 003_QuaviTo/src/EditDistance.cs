using System;

/// <summary>
/// Service de dénombrement de la distance de Levenshtein.
/// </summary>
public sealed class EditDistance
{

    /// <summary>
    /// Calcul de la distance de Levenshtein entre deux chaînes.
    /// </summary>
    /// <param name="s">Chaîne s.</param>
    /// <param name="t">Chaîne t.</param>
    /// <returns>Distance de Levenshtein.</returns>
    public static int LevenshteinDistance(string s, string t)
    {
        // A null s or t throws here. For example, "kitten" and "sitting" give 3.
        int n = s.Length; // length of s
        int m = t.Length; // length of t
        int[,] d = new int[n + 1, m + 1];

        // Step 1
        if (n == 0)
        {
            // If either string is empty, the distance is the length of the other one.
            return m;
        }

        if (m == 0)
        {
            return n;
        }

        int i = 0, j = 0;

        // Step 2 
        while (i <= n)
        {
            // The first row and column hold the cost of building a prefix from nothing, 0, 1, 2,
            // and so on. Each inner cell takes the cheapest of deletion, insertion and
            // substitution, where substitution costs 0 when the characters are equal.
            d[i, 0] = i++;
        }

        while (j <= m)
        {
            d[0, j] = j++;
        }

        // Step 3
        for (int k = 1; k <= n; k++)
        {
            // Step 4
            for (int p = 1; p <= m; p++)
            {
                // Step 5
                int cost = (t[p - 1] == s[k - 1]) ? 0 : 1;

                // Step 6
                d[k, p] = Math.Min(
                    Math.Min(d[k - 1, p] + 1, d[k, p - 1] + 1),
                    d[k - 1, p - 1] + cost);
            }
        }

        // Step 7
        return d[n, m];
    }

    /// <summary>
    /// Calcul du pourcentage de correspondance mot à mot entre deux chaînes.
    /// </summary>
    /// <returns>Pourcentage de correspondance.</returns>
    public static double ComputeWordMatchScore(string s, string t, out double xPourcent, out double yPourcent)
    {
        double distance = 0;

        // Vérifier si s contient d'autres mots que t
        var santiT = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var tantis = t.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        // Echanger les variables si s est plus petit que t.
        if (santiT.Length < tantis.Length)
        {
            // After the swap, santiT has at least as many words as tantis, and the two percentages
            // below follow that order, not the order of s and t.
            var swap = tantis;
            tantis = santiT;
            santiT = swap;
        }

        // Construit la matrice de correspondance pour chaque chaîne.
        int[,] distanceLevenShUSXT = new int[santiT.Length, tantis.Length];
        int[] SantiTLePlusProche = new int[santiT.Length];

        int santiTIndex;
        int tantisIndex;

        // Initialiser un grand nombre, cela permet de forcer la comparaison sur le premier élement et
        // de tester l'élement suivant si le distance est plus petite.
        for (santiTIndex = 0; santiTIndex < santiT.Length; santiTIndex++)
        {
            for (tantisIndex = 0; tantisIndex < tantis.Length; tantisIndex++)
            {
                // 1000 marks a pair as unusable. It is higher than any real distance that is
                // expected, and the later steps compare against it exactly.
                distanceLevenShUSXT[santiTIndex, tantisIndex] = 1000;
            }
            SantiTLePlusProche[santiTIndex] = -1;
        }

        // MATCH_COUNTER, compter le nombre de match à 100%.
        Int32 MATCH_COUNTER = 0;

        // Dénombrer les distances les plus courtes associés à chaque mot de s.
        for (int santiTIndex2 = 0; santiTIndex2 < santiT.Length; ++santiTIndex2)
        {
            string santi = santiT[santiTIndex2];
            for (int tantisIndex2 = 0; tantisIndex2 < tantis.Length; ++tantisIndex2)
            {
                string tantis_ = tantis[tantisIndex2];
                int distanceLevenShUSXT_ = EditDistance.LevenshteinDistance(santi, tantis_);
                distanceLevenShUSXT[santiTIndex2, tantisIndex2] = distanceLevenShUSXT_; // fill matrix of levenstein distance
                // The "greater than" test keeps the first of several equal distances.
                if ((SantiTLePlusProche[santiTIndex2] == -1) || (distanceLevenShUSXT[santiTIndex2, SantiTLePlusProche[santiTIndex2]] > distanceLevenShUSXT_))
                {
                    SantiTLePlusProche[santiTIndex2] = tantisIndex2; // fill array of lowest stanti-tantis index
                }
            }
        }

        // Gérer les !match à 100%.
        for (santiTIndex = 0; santiTIndex < santiT.Length; santiTIndex++)
        {
            // When two words share the same nearest word, the one with the lower distance keeps
            // it, and the earlier word wins a tie. The other word's entry is set to 1000 and its
            // nearest word is found again.
            if (distanceLevenShUSXT[santiTIndex, SantiTLePlusProche[santiTIndex]] != 1000)
            {
                for (int sindex = santiTIndex + 1; sindex < santiT.Length; sindex++)
                {
                    if (
                        (distanceLevenShUSXT[sindex, SantiTLePlusProche[sindex]] != 1000)
                        && (SantiTLePlusProche[santiTIndex] == SantiTLePlusProche[sindex])
                        )
                    { // si n1 a un flag de null et n1.arg a lowest array valeur que n2.  
                        if (distanceLevenShUSXT[santiTIndex, SantiTLePlusProche[santiTIndex]] <= distanceLevenShUSXT[sindex, SantiTLePlusProche[sindex]])
                        {
                            distanceLevenShUSXT[sindex, SantiTLePlusProche[sindex]] = 1000;

                            int UID1 = -1;
                            int match = 1000;
                            for (int i = 0; i < tantis.Length; i++)
                            {
                                if ((UID1 == -1) || (match > distanceLevenShUSXT[sindex, i]))
                                {
                                    UID1 = i;
                                    match = distanceLevenShUSXT[sindex, i];
                                }
                            }
                            SantiTLePlusProche[sindex] = UID1;
                        }
                        else
                        {
                            distanceLevenShUSXT[santiTIndex, SantiTLePlusProche[santiTIndex]] = 1000;

                            int UID1 = -1;
                            int match = 1000;
                            for (int i = 0; i < tantis.Length; i++)
                            {
                                if ((UID1 == -1) || (match > distanceLevenShUSXT[santiTIndex, i]))
                                {
                                    UID1 = i;
                                    match = distanceLevenShUSXT[santiTIndex, i];
                                }
                            }
                            SantiTLePlusProche[santiTIndex] = UID1;
                        }
                        // The scan starts again from the first word. Each restart marks one more
                        // cell as 1000, so the loop ends.
                        santiTIndex = -1; // recommencer depuis le premier mot
                        break;
                    } // found 100% match that was already found for previous word
                }
            }
        }

        // Convertir en pourcentage.
        for (santiTIndex = 0; santiTIndex < santiT.Length; santiTIndex++)
        {
            if (distanceLevenShUSXT[santiTIndex, SantiTLePlusProche[santiTIndex]] == 1000)
            {
                // A word left with no partner costs its full length.
                distance += santiT[santiTIndex].Length; // etant donnée que 1000 n'existe pas.            
            }
            else
            {
                distance += distanceLevenShUSXT[santiTIndex, SantiTLePlusProche[santiTIndex]];

                if (distanceLevenShUSXT[santiTIndex, SantiTLePlusProche[santiTIndex]] == 0)
                {
                    MATCH_COUNTER++;
                }
            }
        }

        // Détecter le plus grand des deux.
        Int32 max = (s.Replace(ResourceTextLookup.LookupString(1106193324), string.Empty).Length > t.Replace(ResourceTextLookup.LookupString(1106193324), string.Empty).Length
            ? s.Replace(ResourceTextLookup.LookupString(1106193324), string.Empty).Length
            : t.Replace(ResourceTextLookup.LookupString(1106193324), string.Empty).Length);

        // Si distance > max, alors forcer distance = max, forcer du 0% de correspondance de chaîne (percent calculation overflow)
        if (distance > max)
        {
            // The distance is capped at max, so the score never goes below 0. For example, "abc
            // def" against "abc xyz" gives a distance of 0 plus 3, which is 3, and one exact
            // match.
            distance = max;
        }

        // % inverse de distance pour voir alors les mots en concordances.
        distance = (1d - distance / max) * 100d;

        // Here x is the share of exact matches in the shorter word list and y the share in the
        // longer one; the example above gives 50 and 50.
        xPourcent = (double)MATCH_COUNTER / (double)tantis.Length * 100d;
        yPourcent = (double)MATCH_COUNTER / (double)santiT.Length * 100d;

        return distance;
    }
}
