/*
 * Maps instrument product codes, given as integers or numeric strings, to a display name and a
 * picture. The productcodes enum fixes the number for each model. The string overloads parse
 * through CodeToInt and then call the int overloads, so text that does not parse becomes 0 and
 * falls to the default branches. CodeToName is static and needs no instance. CodeToImage picks an
 * index into the image list of a private FormProducts that each ClassProducts instance creates in
 * its constructor. Many codes share one name or one image, so both mappings are many-to-one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ProductsClassLibrary
{
  public class ClassProducts
  {
    /// <summary>
    /// Numeric product codes, each family in its own range (for example 4280–4284, 5501–5508,
    /// 5601–5608). In the 55xx, 56xx and Denville S-series ranges, the PC variant takes the odd
    /// value and the plain model the next even one, e.g. LibraS50PC 5501 and LibraS50 5502.
    /// </summary>
    public enum productcodes
    {
      pcode_lightwave2 = 7120,
      pcode_biowave2 = 7121,
      pcode_IMPLEN = 7122,
      pcode_biowavemini = 7123,
      pcode_biowavenano = 7124,
      pcode_biowave2plus = 7125,
      pcode_lightwave2plus = 7126,

      pcode_SatoriousVivaSpec = 7130,
      pcode_SatoriousVivaSpecPLUS = 7131,
      pcode_SatoriousVivaSpecLS = 7132,

      pcode_genequant100 = 4280,
      pcode_genequant1300 = 4281,
      pcode_genequantnano = 4282,
      pcode_genequant3 = 4283,
      pcode_genequant3Pro = 4284,

      pcode_lambdaBio = 8280,
      pcode_lambdaBioPlus = 8281,
      pcode_lambdaXLS = 8282,
      pcode_lambdaXLSPlus = 8283,

      pcode_hoeferVisionDNA = 7127,

      pcode_LibraS50PC = 5501,
      pcode_LibraS50 = 5502,
      pcode_LibraS60PC = 5503,
      pcode_LibraS60 = 5504,
      pcode_LibraS70PC = 5505,
      pcode_LibraS70 = 5506,
      pcode_LibraS80PC = 5507,
      pcode_LibraS80 = 5508,

      pcode_Ultro50PC = 5601,
      pcode_Ultro50 = 5602,
      pcode_Ultro60PC = 5603,
      pcode_Ultro60 = 5604,
      pcode_Ultro70PC = 5605,
      pcode_Ultro70 = 5606,
      pcode_Ultro80PC = 5607,
      pcode_Ultro80 = 5608,

      /// <summary>
      /// CodeToName names every Denville code like its Libra, wave-family or Implen counterpart.
      /// CodeToImage, however, gives most of them their own images (10 and 11).
      /// </summary>
      pcode_DenvilleS50PC = 7205,
      pcode_DenvilleS50 = 7206,
      pcode_DenvilleS60PC = 7207,
      pcode_DenvilleS60 = 7208,
      pcode_DenvilleS70PC = 7209,
      pcode_DenvilleS70 = 7210,
      pcode_DenvilleS80PC = 7211,
      pcode_DenvilleS80 = 7212,
      pcode_DenvilleLightWaveII = 7217,
      pcode_DenvilleBioWaveII = 7218,
      pcode_DenvilleBioWaveDNA = 7219,
      pcode_DenvilleBioWaveIIPlus = 7220,
      pcode_DenvilleLightWaveIIPlus = 7221,
      pcode_DenvilleImplen = 7222,

      pcode_PicoDrop200 = 7129

    }



    /// <summary>
    /// Created once per instance and used only to reach its image list. CodeToImage depends on it,
    /// which is why that method is an instance method and CodeToName is not.
    /// </summary>
    FormProducts uiproducts;


    public ClassProducts()
    {
      uiproducts = new FormProducts();
    }




    /// <summary>
    /// Parses a decimal code string. Convert.ToInt32 returns 0 for null, and any format or overflow
    /// exception is caught, so "abc" or "99999999999" both give 0. Since 0 matches no product, such
    /// input yields "Unknown" and image 0 further on.
    /// </summary>
    public static int CodeToInt(string code)
    {
      int prodcode=0;
      try
      {
        prodcode = Convert.ToInt32(code);
      }
      catch
      {
        prodcode = 0;
      }
      return prodcode;
    }



    /// <summary>
    /// Example: "7218" parses to 7218, which is pcode_DenvilleBioWaveII, and the int overload
    /// returns "Biowave II".
    /// </summary>
    public static string CodeToName(string code)
    {
      return CodeToName(CodeToInt(code));
    }



    /// <summary>
    /// Stacked case labels let several codes share one name. Any int not listed, including 0 from a
    /// failed parse, returns "Unknown". A switch may hold each case value only once, so giving a
    /// new enum member a number already used here stops the class from compiling.
    /// </summary>
    public static string CodeToName(int code)
    {
      string prodname;

      switch (code)
      {
        case ((int)productcodes.pcode_biowavenano):
          prodname = "Biowave NanoPhotometer";
          break;
        // The mini code and the Denville DNA code both report "Biowave DNA".
        case ((int)productcodes.pcode_biowavemini):
        case ((int)productcodes.pcode_DenvilleBioWaveDNA):
          prodname = "Biowave DNA";
          break;
        case ((int)productcodes.pcode_biowave2):
        case ((int)productcodes.pcode_DenvilleBioWaveII):
          prodname = "Biowave II";
          break;
        case ((int)productcodes.pcode_biowave2plus):
        case ((int)productcodes.pcode_DenvilleBioWaveIIPlus):
          prodname = "Biowave II+";
          break;
        case ((int)productcodes.pcode_lightwave2):
        case ((int)productcodes.pcode_DenvilleLightWaveII):
          prodname = "LightWave II";
          break;
        case ((int)productcodes.pcode_lightwave2plus):
        case ((int)productcodes.pcode_DenvilleLightWaveIIPlus):
          prodname = "LightWave II+";
          break;

        case ((int)productcodes.pcode_SatoriousVivaSpec):
          prodname = "VivaSpec";
          break;
        case ((int)productcodes.pcode_SatoriousVivaSpecPLUS):
          prodname = "VivaSpec+";
          break;
        case ((int)productcodes.pcode_SatoriousVivaSpecLS):
          prodname = "VivaSpec LS";
          break;

        case ((int)productcodes.pcode_genequant100):
          prodname = "GeneQuant 100";
          break;
        case ((int)productcodes.pcode_genequant1300):
          prodname = "GeneQuant 1300";
          break;
        case ((int)productcodes.pcode_genequant3):
          prodname = "GeneQuant III";
          break;
        case ((int)productcodes.pcode_genequant3Pro):
          prodname = "GeneQuant IIIPro";
          break;
        // The genequantnano code reports "NanoVue", a name unlike the other GeneQuant entries.
        case ((int)productcodes.pcode_genequantnano):
          prodname = "NanoVue";
          break;
        case ((int)productcodes.pcode_IMPLEN):
        case ((int)productcodes.pcode_DenvilleImplen):
          prodname = "NanoPhotometer";
          break;
        case ((int)productcodes.pcode_lambdaBio):
          prodname = "Lambda Bio";
          break;
        case ((int)productcodes.pcode_lambdaBioPlus):
          prodname = "Lambda Bio+";
          break;
        case ((int)productcodes.pcode_lambdaXLS):
          prodname = "Lambda XLS";
          break;
        case ((int)productcodes.pcode_lambdaXLSPlus):
          prodname = "Lambda XLS+";
          break;
        case ((int)productcodes.pcode_hoeferVisionDNA):
          prodname = "Hoefer Vision";
          break;

        case ((int)productcodes.pcode_LibraS50):
        case ((int)productcodes.pcode_DenvilleS50):
          prodname = "Libra S50";
          break;
        case ((int)productcodes.pcode_LibraS50PC):
        case ((int)productcodes.pcode_DenvilleS50PC):
          prodname = "Libra S50PC";
          break;
        case ((int)productcodes.pcode_LibraS60):
        case ((int)productcodes.pcode_DenvilleS60):
          prodname = "Libra S60";
          break;
        case ((int)productcodes.pcode_LibraS60PC):
        case ((int)productcodes.pcode_DenvilleS60PC):
          prodname = "Libra S60PC";
          break;
        case ((int)productcodes.pcode_LibraS70):
        case ((int)productcodes.pcode_DenvilleS70):
          prodname = "Libra S70";
          break;
        case ((int)productcodes.pcode_LibraS70PC):
        case ((int)productcodes.pcode_DenvilleS70PC):
          prodname = "Libra S70PC";
          break;
        case ((int)productcodes.pcode_LibraS80):
        case ((int)productcodes.pcode_DenvilleS80):
          prodname = "Libra S80";
          break;
        case ((int)productcodes.pcode_LibraS80PC):
        case ((int)productcodes.pcode_DenvilleS80PC):
          prodname = "Libra S80PC";
          break;

        // Ultrospec codes have no Denville counterpart and each keeps its own name, though
        // CodeToImage groups them with the Libra models under image 8.
        case ((int)productcodes.pcode_Ultro50):
          prodname = "Ultrospec 50";
          break;
        case ((int)productcodes.pcode_Ultro50PC):
          prodname = "Ultrospec 50PC";
          break;
        case ((int)productcodes.pcode_Ultro60):
          prodname = "Ultrospec 60";
          break;
        case ((int)productcodes.pcode_Ultro60PC):
          prodname = "Ultrospec 60PC";
          break;
        case ((int)productcodes.pcode_Ultro70):
          prodname = "Ultrospec 70";
          break;
        case ((int)productcodes.pcode_Ultro70PC):
          prodname = "Ultrospec 70PC";
          break;
        case ((int)productcodes.pcode_Ultro80):
          prodname = "Ultrospec 80";
          break;
        case ((int)productcodes.pcode_Ultro80PC):
          prodname = "Ultrospec 80PC";
          break;

        case ((int)productcodes.pcode_PicoDrop200):
          prodname = "Pico 200";
          break;

        default:
          prodname = "Unknown";
          break;
      }
      return prodname;
    }



    /// <summary>
    /// Parses the same way as CodeToName(string), so unparsable text gets image 0.
    /// </summary>
    public Image CodeToImage(string code)
    {
      return CodeToImage(CodeToInt(code));
    }



    /// <summary>
    /// Starts at index 0, so unknown codes, including 0, pass through the empty default and get the
    /// image keyed "Uknown". Example: 7122 (IMPLEN) and 7222 (DenvilleImplen) both get 4, whereas
    /// 7218 (DenvilleBioWaveII) gets 10.
    /// </summary>
    public Image CodeToImage(int code)
    {
      int imageindex = 0;
      switch (code)
      {
        case ((int)productcodes.pcode_biowavemini):
        case ((int)productcodes.pcode_biowavenano):
        case ((int)productcodes.pcode_biowave2):
        case ((int)productcodes.pcode_biowave2plus):
          imageindex = 1;
          break;
        case ((int)productcodes.pcode_lightwave2):
        case ((int)productcodes.pcode_lightwave2plus):
          imageindex = 2;
          break;

        // Denville Implen shares image 4 with IMPLEN rather than the Denville wave image 10.
        case ((int)productcodes.pcode_IMPLEN):
        case ((int)productcodes.pcode_DenvilleImplen):
          imageindex = 4;
          break;

        case ((int)productcodes.pcode_genequant100):
        case ((int)productcodes.pcode_genequant1300):
        case ((int)productcodes.pcode_genequant3):
        case ((int)productcodes.pcode_genequant3Pro):
          imageindex = 3;
          break;
        case ((int)productcodes.pcode_genequantnano):
          imageindex = 5;
          break;

        case ((int)productcodes.pcode_lambdaBio):
        case ((int)productcodes.pcode_lambdaBioPlus):
        case ((int)productcodes.pcode_lambdaXLS):
        case ((int)productcodes.pcode_lambdaXLSPlus):
          imageindex = 6;
          break;
        case ((int)productcodes.pcode_hoeferVisionDNA):
          imageindex = 7;
          break;

        case ((int)productcodes.pcode_SatoriousVivaSpec):
        case ((int)productcodes.pcode_SatoriousVivaSpecPLUS):
        case ((int)productcodes.pcode_SatoriousVivaSpecLS):
          imageindex = 9;
          break;

        case ((int)productcodes.pcode_DenvilleLightWaveII):
        case ((int)productcodes.pcode_DenvilleBioWaveII):
        case ((int)productcodes.pcode_DenvilleBioWaveDNA):
        case ((int)productcodes.pcode_DenvilleBioWaveIIPlus):
        case ((int)productcodes.pcode_DenvilleLightWaveIIPlus): 
          imageindex = 10;
          break;

        case ((int)productcodes.pcode_DenvilleS50PC):
        case ((int)productcodes.pcode_DenvilleS50):
        case ((int)productcodes.pcode_DenvilleS60PC):
        case ((int)productcodes.pcode_DenvilleS60):
        case ((int)productcodes.pcode_DenvilleS70PC):
        case ((int)productcodes.pcode_DenvilleS70):
        case ((int)productcodes.pcode_DenvilleS80PC):
        case ((int)productcodes.pcode_DenvilleS80):
          imageindex = 11;
          break;

        // Libra and Ultrospec models, PC or not, all share image 8.
        case ((int)productcodes.pcode_LibraS50PC):
        case ((int)productcodes.pcode_LibraS50):
        case ((int)productcodes.pcode_LibraS60PC):
        case ((int)productcodes.pcode_LibraS60):
        case ((int)productcodes.pcode_LibraS70PC):
        case ((int)productcodes.pcode_LibraS70):
        case ((int)productcodes.pcode_LibraS80PC):
        case ((int)productcodes.pcode_LibraS80):
        case ((int)productcodes.pcode_Ultro50PC):
        case ((int)productcodes.pcode_Ultro50):
        case ((int)productcodes.pcode_Ultro60PC):
        case ((int)productcodes.pcode_Ultro60):
        case ((int)productcodes.pcode_Ultro70PC):
        case ((int)productcodes.pcode_Ultro70):
        case ((int)productcodes.pcode_Ultro80PC):
        case ((int)productcodes.pcode_Ultro80):
          imageindex = 8;
          break;

        case ((int)productcodes.pcode_PicoDrop200):
          imageindex = 12;
          break;

        default:
          break;
      }
      // The index goes straight to the image list indexer. Any new index used here needs a
      // matching image in FormProducts, or the lookup throws.
      return uiproducts.ProductImage(imageindex);
    }
  }
}
