using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using System.Windows.Forms;

namespace WelteRix.TeamServer
{
  #region Enumok: Jogosultsági szintek
  /// <summary>
  /// Lower numbers mean more rights: Administrator is 1 and SimpleUser is 4, while nothing (0)
  /// marks no level.
  /// </summary>
  public enum Level{SimpleUser=4,Developer=3,ProjectMaster=2,Administrator=1,nothing=0}
  #endregion
  #region Delegálok: Progress(Folyamathaladás),FilesChanged(Fileok változása),NewMessageDownloaded(Új üzenet letöltödött)
  public delegate void ProgressChanged(int CurProgress,long FileSize,long TotalBytesLeft);
  public delegate void FilesChanged(ArrayList Files);
  public delegate void NewMessageDownloaded(string Message);
  #endregion
  #region WebHandler Osztály
  /// <summary>
  /// Ez az osztály a FTP szerverrel és a projserver szkriptjeivel való kommunikációt látja el.
  /// </summary>
  public class WebHandler
  {
    #region Szükséges változók
    /// <summary>
    /// Set to true only after the polling thread has started, so it stands for both logged in and
    /// polling.
    /// </summary>
    public bool LogedIn = false;                        //Ha be van jelentkeve a user trueÉS Thread fut,egybe true
    /// <summary>
    /// Every script reply is checked for this marker with IndexOf, so it may sit anywhere in the
    /// reply text.
    /// </summary>
    public string ok="ok ret";                          //Amit a projserver PHP szkritjei visszaadnak ha minden O.K
    public string LastError="";                         //A legutoljára sikertelenül elvégzett művelet üzenete            
    public FTPLib.FTP ftp =new FTPLib.FTP();            //A Kliens FTP objektuma,itt hajtódik végre minden FTP-hoz köthető művelet
    private Global g=Global.Instance;                   //Global osztály példánya,ebbe gyűjtjük a hasznos változókat
    public SelteMex.Logging.Logger log=new SelteMex.Logging.Logger(Application.StartupPath+@"\WebHandler_Log.html",Application.StartupPath+@"\LoggerStyle.css");
    
    //Global változók
    public string ServerPath="";                        //A projektszerver webmappájának helye
    public string server="";                            //A projektszerver FTP szervere
    public string user="";                              //Az FTP user
    public string pass="";                              //Az FTP pass
    public int port=21;                                 //Az FTP port
    public int UserId=0;                                //A bejelentkezett felhasználó UserId-ja
    public string LoginedUserName="";                   //A bejelentkezett felhasználó username-je
    /// <summary>
    /// Passed straight to Thread.Sleep, so the unit is milliseconds; 10000 is ten seconds between
    /// polls.
    /// </summary>
    public int TimeToWait=10000;                        //Frissitési idő a InfoDownloaderThread möködéséhez (ezredmásodpercben)
    #endregion
    #region EVENTEK
    public event ProgressChanged ProgressChangedEvent;  //Ha valamilyen művelet "visszaküldi" a folyamathaladást
    public event FilesChanged FilesChangedEvent;        //Ha a projektszerveren való fileok státusza/lényege stb... megváltozott
    public event NewMessageDownloaded NewMessageEvent;  //Ha új üzenetet kapott a bejelentkezett felhasználó
    #endregion
    public string FtpPath="wwwroot/Files";              //Projserver könyvtárszerkezete,lehetne enum is...:)
    public ArrayList FileNames=new ArrayList();         //Projektszerveren fileok list
    /// <summary>
    /// WriteLine outputs only messages whose level is at least this value, so 5 lets through only
    /// level 5 and above.
    /// </summary>
    public int LogLevel=5;                              //Logolási szint
    public RichTextBox rtb;                             //A nyomkövetési szöveg kimenete (ha meg van adva)


    #region WEBHANDLER KONSTRUKTOR
    /// <summary>
    /// WebHandler Konstruktor
    /// </summary>
    /// <param name="pServerPath">A projektszerver PHP fileok FTP elérési útja</param>
    /// <param name="pServer">A projektszerver FTP szerver név vagy IP</param>
    /// <param name="pUser">FTP Username</param>
    /// <param name="pPass">FTP Password</param>
    /// <param name="pPort">FTP port</param>
    public WebHandler(string pServerPath,string pServer,string pUser,string pPass,int pPort)
    {
      this.ServerPath=pServerPath;
      this.server=pServer;
      this.user=pUser;
      this.pass=pPass;
      this.port=pPort;
      this.log.OpenLog();
    }
    #endregion
    #region PHP INTERFACE FÜGGVÉNYEK:
    #region GetDataFromServer (QueryString):string    //A PHP oldalakkal való kommonikáció
    /// <summary>
    /// Returns the whole response body decoded as UTF-8, or an empty string with LastError set if
    /// any step throws.
    /// </summary>
    public string GetDataFromServer( string QueryString)
    { 
      WebResponse myWebResponse=null;
      try
      {
        //Webrequest létrehozása:
        WebRequest myWebRequest=WebRequest.Create(QueryString);
        //Webresonse megkérése és készen tartása:
        myWebResponse=myWebRequest.GetResponse();
        //Stream reader létrehozása és bekötése a stream-re
        StreamReader reader=new StreamReader(myWebResponse.GetResponseStream(),System.Text.Encoding.UTF8);
        string data=reader.ReadToEnd();
        //Zárjuk a kapcsolatot:
        myWebRequest.Abort(); 
        myWebResponse.Close();
        reader.Close();
        //Visszaadás:
        return data;
      }
      catch(Exception e)
      { 
        // An empty return is the failure signal, so callers cannot tell a failed request from an
        // empty reply.
        this.LastError=e.Message;
        if(myWebResponse!=null)
          myWebResponse.Close();
        return "";
      }
    }
    #endregion
    #region PHP Interface szkript hívások
    #region PHPLogin(user,pass):string
    public string PHPLogin(string user, string pass)
    { 
      // User and password are escaped with Uri.EscapeDataString so that characters like & or =
      // cannot split the query string.
      return GetDataFromServer(ServerPath+"/teamserv.php?Comm=Login&User="+Uri.EscapeDataString(user)+"&Pass="+Uri.EscapeDataString(pass)); }
    #endregion
    #region PHPLogout():string
    public string PHPLogout()
    { return GetDataFromServer(ServerPath+"/teamserv.php?Comm=Logout&UserId="+this.UserId); }
    #endregion
    #region PHPCheckIn(FileName):string               //Becsekkolási PHP Szkript elérése
    public string PHPCheckIn(string FileName)
    { return GetDataFromServer(ServerPath+"/teamserv.php?Comm=CheckIn&FileName="+Uri.EscapeDataString(FileName)+"&UserId="+UserId); }
    #endregion
    #region CheckOut(FileName):string                //Kicsekkolási PHP Szkript elérése
    public string PHPCheckOut(string FileName)
    { return  GetDataFromServer(ServerPath+"/teamserv.php?Comm=CheckOut&FileName="+Uri.EscapeDataString(FileName)+"&UserId="+UserId); }
    #endregion
    #region PHPGetCheckedOutFiles():string           //Kicsekkolt filenevek lekérdezésének az eléreési útja
    public string PHPGetCheckedOutFiles()
    { return GetDataFromServer(ServerPath+"/teamserv.php?Comm=GetCheckedOutFiles&UserId="+UserId); }
    #endregion
    #region PHPGetMessages():string                  //Üzenetek lekérdezésének az eléreési útja
    /// <summary>
    /// The bool is written with its default ToString, so the script receives "True" or "False".
    /// </summary>
    public string PHPGetMessages(bool OnlyNew)
    { return GetDataFromServer(ServerPath+"/teamserv.php?Comm=GetMessages&OnlyNew="+OnlyNew+"&UserId="+UserId); }
    #endregion
    #region PHPWriteMessage(ToUser,Message):string    //Üzenet írásának az eléreési útja
    public string PHPWriteMessage(string ToUser,string Message)
    { return GetDataFromServer(ServerPath+"/teamserv.php?Comm=NewMessage&To="+Uri.EscapeDataString(ToUser)+"&Msg="+Uri.EscapeDataString(Message)+"&UserId="+UserId); }
    #endregion
    #region PHPGetUsers():string                     //A userek lekérdezésének az eléreési útja
    public string PHPGetUsers()
    { return GetDataFromServer(ServerPath+"/teamserv.php?Comm=GetUsers&UserId="+UserId); }
    #endregion
    #region PHPAddUser(name,pass,email,level):string  //Új userhozzáadásának az eléreési útja
    public string PHPAddUser(string name,string pass,string email,Level level)
    { return GetDataFromServer(ServerPath+"/teamserv.php?Comm=NewUser&Name="+Uri.EscapeDataString(name)+
                               "&Pass="+Uri.EscapeDataString(pass)+"&EMail="+Uri.EscapeDataString(email)+"&Level="+(int)level+"&UserId="+this.UserId); }
    #endregion
    #region PHPDelUser(id):string                    //Userek törlésének az eléreési útja
    public string PHPDelUser(string id)
    { return this.GetDataFromServer(ServerPath+"/teamserv.php?Comm=DelUser&Id="+Uri.EscapeDataString(id)+
                              "&UserId="+this.UserId); }
    #endregion
    #endregion
    #endregion
    #region SEGEDFUGGVENYEK:
    #region PHPValidate(Ret):bool                      //Visszatérési értékek ellenörzése(O.K vagy Error)
    /// <summary>
    /// Any reply that lacks the ok marker counts as an error and is passed to GetErrorMsg for
    /// parsing.
    /// </summary>
    public bool PHPValidate(string Ret)
    {
      //Ha kaptunk O.K-t:
      if(Ret.IndexOf(this.ok)!=-1)
          return true;
      //Ha Error volt akkor a LastError-ba kerül a hiba üzenete:
      else
      {
        this.LastError=this.GetErrorMsg(Ret);
        return false;
      }
    }
    #endregion
    #region GetErrorMsg(text):string                   //ErrorCode kinyerése illetve a hiba licit
    public string GetErrorMsg(string text)
    {
      // Takes the six characters after "err[" as the code, e.g. "err[TSE003]" gives "TSE003". A
      // reply without a code is the message itself; an empty one, the failed request's error.
      int start=text.IndexOf("err[")+4;
      if(start==3 || text.Length<start+6)
        return text==""?LastError:text;
      string errcode=text.Substring(start,6);
      return errcode+": "+PHPErrCodeToMsg(errcode);
    }
    #endregion
    #region PHPErrCodeToMsg(ErrorCode):string          //PHPErrorKód -> Hiba üzenet konvertálása
    public string PHPErrCodeToMsg(string ErrorCode)
    {
      switch(ErrorCode)
      {
        case "TSE000":  return "Kapcsolódás az adatbázishoz sikertelen!";
        case "TSE001":  return "Adatbázis választás sikertelen!"; 
        case "TSE002":  return "Az adatok tárolása sikertelen!"; 
        case "TSE003":  return "A megadott név vagy jelszó hibás.Hozzáférés megtagadva!"; 
        case "TSE004":  return "A kijeletkezés sikertelen!"; 
        case "TSE005":  return "A becsekkolás sikertelen!"; 
        case "TSE006":  return "A választott filet már kicsekkolták.Kérem várjon amíg becsekkolják!"; 
        case "TSE007":  return "Kicsekkolás sikertelen.";
        case "TSE008":  return "A felhasználó nem azonosítható: Nincs felhasználó azonosító.";
        case "TSE009":  return "A felhasználónév, vagy a jelszó hiányzik!";
        case "TSE010":  return "A filenév hiányzik!";
        case "TSE011":  return "Az OnlyNew hiányzik!";
        case "TSE012":  return "A To, vagy az üzenet hiányzik!"; 
        case "TSE013":  return "A felhasználó adatai hiányoznak!"; 
        case "TSE014":  return "A felhasználó neve hiányzik!";
        case "TSE015":  return "Új felhasználó létrehozás a sikertelen!";
        case "TSE016":  return "A UserId hibás.Hozzáférés megtagadva!";
        case "TSE017":  return "Nincs megfelelo jogosultsága a végrehajtáshoz!"; 
      }
      // Codes the switch does not list fall through to this generic text, which still contains the
      // code.
      return "Ismeretlen hibakód. Hibakód:"+ErrorCode;

    }
    #endregion
    #region Login:bool --> Bejelentkezés + InfoDownloaderThread indítás
    /// <summary>
    /// Bejelentkezés
    /// </summary>
    /// <param name="User">Felhasználónév</param>
    /// <param name="Pass">Jelszó</param>
    /// <returns></returns>
    public bool Login(string User,string Pass)
    {
      //Ha a User nincs bejelentkeve:
      if(!LogedIn)
      {
        //Bejelentkezés a projektszerveren:
        string Ret=PHPLogin(User,Pass);
        //Ha kaptunk "O.K"-t akkor beléptethetjük a felhasználót:
        if(Ret.IndexOf(this.ok)!=-1)
        {
          //Usernevet elmentjük:
          try
          {
            // The user id is read after the marker plus seven characters. The marker "ok ret" is
            // six long, so one separator character is skipped. Any text left after the number
            // makes Convert throw, and the catch turns that into a failed login.
            UserId=Convert.ToInt32(Ret.Substring(Ret.IndexOf(this.ok)+7));
            LoginedUserName=User;
            FileNames=new ArrayList();
            //InfothreadKonstruálása:
            InfoDownloaderThread=new Thread(new ThreadStart(this.InfoDownloader));
            // Naming the thread makes it easy to identify while debugging.
            InfoDownloaderThread.Name="VALVINEX Team Server - InfoDownloaderThread";
            InfoDownloaderThread.Start();
            // The thread is started before LogedIn becomes true, so the first poll can run while
            // LogedIn is still false.
            LogedIn=true;
            return true;
          }
          catch(Exception)
          {
            UserId=0;
            LoginedUserName="";
            LastError="Konvertálási hiba.";
            return false;
          }
        }
        //Ha nem akkor hibaüzenet:
        else
        {
          LastError=this.GetErrorMsg(Ret);
          return false;   
        }
      }
      else
      {
        this.LastError="Kérem jelentkezzen ki mielött újra bejelentkezne!";
        return false;
      }
    }
    #endregion
    #region Logout:bool   --> Kijelentkezés + InfoDownloaderThread abort, ha létezik
    /// <summary>
    /// Kijelentkezés
    /// </summary>
    /// <returns></returns>
    public bool Logout()
    {
      if(LogedIn)
      {
        // The poller holds this lock for a whole round, so it is paused and aborted between two
        // rounds, never inside a request or a log line that it would leave open.
        lock(this)
        {
        try
        {
          // The poller is paused before the logout call so that it stops querying while the
          // session ends. Any exception, such as the thread not being in a state that allows
          // suspending, is ignored.
          InfoDownloaderThread.Suspend();
        }
        catch{}
        //Infothread kiléptetése:
        
        string Ret=PHPLogout();
        //Ha O.K:
        if(Ret.IndexOf(this.ok)!=-1)
        {
          try
          {
            UserId=0;
            LoginedUserName="";
            LogedIn=false;
            // The paused poller is resumed first, as a suspended thread cannot be aborted; this
            // lock keeps it from starting a round, so the abort ends it at once. The fields are
            // cleared before Abort, so the catch below only covers a failure of Abort or of the
            // list reset.
            try
            {
              InfoDownloaderThread.Resume();
            }
            catch{}
            InfoDownloaderThread.Abort();
            FileNames=new ArrayList();
            return true;
          }
          catch(Exception)
          {
            UserId=0;
            LoginedUserName="";
            return false;
          }
        }
        else
        {
          LastError=this.GetErrorMsg(Ret);
          try
          {
            // The logout was refused, so the paused poller is resumed and the session carries on.
            InfoDownloaderThread.Resume();  
          }
          catch{}
          return false;
        }
        }
      }
      else
      {
        LastError="Nincs bejelentkezett felhasználó!";
        return false;
      }
    }
    #endregion
    #region CheckOut:bool --> Kicsekkoltatás: Kicsekkoltatás + File letöltés
    /// <summary>
    /// Kicsekkolás és letöltés
    /// </summary>
    /// <param name="FileName">Filenév</param>
    /// <param name="SavePath">A mentés helye a lokális gépen filenévvel együtt</param>
    /// <returns></returns>
    
     public bool CheckOut(string FileName,string SavePath)
    {
      //Kicsekkoltatjuk file-t a webszerveren:
      string Ret=PHPCheckOut(FileName);
      if(Ret.IndexOf(this.ok)!=-1)
      {
        try
        {
          //Letöltjük a webszerverről kicsekkoltatott fileokat
          this.ftp.server=server;
          this.ftp.user=user;
          this.ftp.pass=pass;
          this.ftp.port=port;
          this.ftp.Connect();
          this.ftp.ChangeDir("/wwwroot");
          this.ftp.ChangeDir("/wwwroot/Files");
          // This only opens the transfer. The data is pulled afterwards by repeated DoCheckOut
          // calls, which also disconnect at the end.
          ftp.OpenDownload(FileName,SavePath,true);
          
          try
          {
            // Adding to the shared list is best effort; a failure there does not fail the
            // checkout.
            g.CheckedOutFiles.Add(FileName);
          }
          catch{}
          return true;
        }
        catch(Exception e)
        {
          LastError=e.Message;
          return false;
        }
      }
      else
      {
        LastError=this.GetErrorMsg(Ret);
        return false;  
      }
    }
    #endregion
    #region CheckOutNoEvent : bool ---> Ez a fv. a CheckOut-tal megegyezik
    /// <summary>
    /// Same steps as CheckOut. The caller has to drive the transfer with DoCheckOut.
    /// </summary>
    public bool CheckOutNoEvent(string FileName,string SavePath)
    {
      //Kicsekkoltatjuk file-t a webszerveren:
      string Ret=PHPCheckOut(FileName);
      if(Ret.IndexOf(this.ok)!=-1)
      {
        try
          {
            //Letöltjük a webszerverről kicsekkoltatott fileokat
            ftp.server=server;
            ftp.user=user;
            ftp.pass=pass;
            ftp.port=port;
            ftp.Connect();
            ftp.ChangeDir("/wwwroot");
            ftp.ChangeDir("/wwwroot/Files");
            ftp.OpenDownload(FileName,SavePath,true);
            
            try
            {
              g.CheckedOutFiles.Add(FileName);
            }
            catch{}
            return true;
          }
        catch(Exception e)
          {
            LastError=e.Message;
            return false;
          }
      }
      else
      {
        
        LastError=this.GetErrorMsg(Ret);
        return false;  
      }
    }
    #endregion
    #region DoCheckOut:bool --> Folyamat megfigyelés kicsekkoltatás közben
    /// <summary>
    /// Folyamat megfigyelés kicsekkoltatáshoz
    /// </summary>
    /// <param name="CurProgress">Folyamatban lévő progressbaribárhoz köthető int ref érték</param>
    /// <param name="TotalLeftBytes">Hátralévő byteok ref változóban</param>
    /// <param name="FileSize">Filemérete ref változóban</param>
    /// <returns></returns>
    public bool DoCheckOut(ref int CurProgress,ref long TotalLeftBytes,ref long FileSize)
    {
      // The loop body returns at once, so each call moves one chunk and returns true. When no
      // bytes remain, the call disconnects and returns false.
      while(ftp.DoDownload()>0)
      {
        // Percent done is bytes so far times 100 divided by size, e.g. 512 of 2048 gives 25. A
        // file size of 0 throws DivideByZeroException.
        CurProgress=(int)(ftp.BytesTotal*100/ftp.FileSize);
        FileSize=ftp.FileSize;
        TotalLeftBytes=ftp.BytesTotal;
        return true;
      }
      ftp.Disconnect();
      return false;
    }
    #endregion
    #region CheckIn:bool --> Becsekkolási művelet: Becsekkoltatás + File feltöltés
    /// <summary>
    /// Becsekkoltatás
    /// </summary>
    /// <param name="FileName">A lokális filename</param>
    /// <param name="FileNameOnServer">A filenév a szerveren</param>
    /// <returns></returns>
    #region (old) CheckIn

    
    public bool CheckIn(string FileName,string FileNameOnServer)
    {
      //Becsekkoltatjuk a file-t a webszerveren:
      string Ret=PHPCheckIn(FileNameOnServer);
      if(Ret.IndexOf(this.ok)!=-1)
      {
        //Feltöltjük a webszerverre  becsekkoltatott fileokat
        try
        {
          this.ftp.server=server;
          this.ftp.user=user;
          this.ftp.pass=pass;
          this.ftp.port=port;
          this.ftp.Connect();
          this.ftp.ChangeDir("/wwwroot");
          this.ftp.ChangeDir("/wwwroot/Files");
          this.ftp.OpenUpload(FileName,FileNameOnServer,false);
          int curpro=0;
          // This loop runs the whole upload in place and raises progress after each chunk.
          while(this.ftp.DoUpload()>0)
          {
            curpro=(int)(ftp.BytesTotal*100/ftp.FileSize);
            // The event is raised only when somebody has subscribed.
            if(ProgressChangedEvent!=null)
              ProgressChangedEvent(curpro,ftp.FileSize,ftp.BytesTotal);
          }
          ftp.Disconnect();
          
          try
          {
            // The list holds the server file name, as CheckOut adds it.
            g.CheckedOutFiles.Remove(FileNameOnServer);
          }
          catch{}
          return true;
        }
        catch(Exception e)
        { 
          LastError=e.Message;
          try
          {
            ftp.Disconnect();
          }
          catch{}
          return false;   
        }
      }
      else
      {
        LastError=this.GetErrorMsg(Ret);
        return false;
      }
    }
    #endregion
    #endregion
    #region CheckInNoEvent : bool ---> Ez a fv. a CheckIn-gyel megegyezik
    public bool CheckInNoEvent(string FileName,string FileNameOnServer)
    {
      //Becsekkoltatjuk a file-t a webszerveren:
      string Ret=PHPCheckIn(FileNameOnServer);
      if(Ret.IndexOf(this.ok)!=-1)
      {
        //Feltöltjük a webszerverre  becsekkoltatott fileokat
        try
        {
          ftp.server=server;
          ftp.user=user;
          ftp.pass=pass;
          ftp.port=port;
          ftp.Connect();
          ftp.ChangeDir("/wwwroot");
          ftp.ChangeDir("/wwwroot/Files");
          // The upload is only opened here. DoCheckIn must be called until it returns false to
          // send the data and disconnect.
          ftp.OpenUpload(FileName,FileNameOnServer,false);
          try
          {
            g.CheckedOutFiles.Remove(FileNameOnServer);
          }
          catch{}
          return true;
        }
        catch(Exception e)
        {
          LastError=e.Message;
          return false;   
        }
      }
      else
      {
        LastError=this.GetErrorMsg(Ret);
        return false;
      }
    }
    #endregion
    #region DoCheckIn:bool --> Folyamat megfigyelés becsekkolás közben
    /// <summary>
    /// Folyamatmegfigyelés becsekkolás közben
    /// </summary>
    /// <param name="CurProgress">Folyamatban lévő progressbaribárhoz köthető int ref érték</param>
    /// <param name="TotalLeftBytes">Hátralévő byteok ref változóban</param>
    /// <param name="FileSize">Filemérete ref változóban</param>
    /// <returns></returns>
    public bool DoCheckIn(ref int CurProgress,ref long TotalLeftBytes,ref long FileSize)
    {
      // Like DoCheckOut, each call moves one chunk. The last call disconnects.
      while(ftp.DoUpload()>0)
      {
        CurProgress=(int)(ftp.BytesTotal*100/ftp.FileSize);
        FileSize=ftp.FileSize;
        TotalLeftBytes=ftp.BytesTotal;
        return true;
      }
      ftp.Disconnect();
      return false;
    }
    #endregion
    #region GetFileNamesFromTheProjServer:bool (ref FileNames) --> Fileok lekérdezése a projektszerverről
    /// <summary>
    /// Filek lekérdezése a projektszerverről
    /// </summary>
    /// <param name="FileNames">Visszatérési értéke a lekérdezésnek az ArrayList</param>
    /// <returns></returns>
    public bool GetFileNamesFromTheProjServer(ref ArrayList FileNames)
    {
      try
      {
        ftp.server=server;
        ftp.user=user;
        ftp.pass=pass;
        ftp.port=port;
        ftp.Connect();
        ftp.ChangeDir("/wwwroot");
        ftp.ChangeDir("/wwwroot/Files");
        
        //Fileok lekérdezése:
        ArrayList files=ftp.ListFiles();
        // The clone keeps the same count and order, so each slot can be overwritten in turn with
        // "name|status".
        FileNames=(ArrayList)files.Clone();
        //Kicsekkoltatott fileok lekérdezése
        string RetOFnames=PHPGetCheckedOutFiles();
        // Reply entries are separated by '|' and each one is "name#user". The ok marker and one
        // separator character are stripped first, as in InfoDownloader.
        string[] OFnames=RetOFnames.Substring(RetOFnames.IndexOf(this.ok)+7).Split('|');
    
        //Listába helyezés
        string s;
        string OFname;
        string locFName;
        string[] onec;
        int k=0;
        foreach(string n in files)
        {
          s="Checked In";
          // The listing line ends with the file name after its last space, so names containing
          // spaces are cut short.
          locFName=n.Substring(n.LastIndexOf(" ")+1); //locFName->A filename amibe egy n file időadatai is benne vannak
          foreach(string ns in OFnames)
          {
            onec=ns.Split('#');
            OFname=onec[0];
            if(locFName==OFname)
            {
              // A missing '#' in an entry leaves onec with one element, and reading onec[1]
              // throws, but only if that entry matches.
              s="Checked Out("+onec[1]+")";
              break;
            }
          }
          FileNames[k]=locFName+"|"+s;
          k++;
        }
        ftp.Disconnect();
        return true;
      }
      catch(Exception e)
      { 
        LastError=e.Message;
        return false; 
      }
    }
    #endregion
    #region WriteLine --> Text kiírása a loggerrtb-re és a logba
    /// <summary>
    /// Szöveg kiírása a loggerrtb-re és a  logba
    /// </summary>
    /// <param name="text"></param>
    /// <param name="level"></param>
    public void WriteLine(string text,int level)
    {
      if(level>=this.LogLevel)
      {
        //Rtb-be:
        if(rtb!=null)
        {
          // The text box may only be changed on its own thread, so another thread hands the line
          // over to it.
          MethodInvoker append=delegate
          {
            // The whole text is reassigned, which fires TextChanged on ThreadMonitor and scrolls it
            // to the end.
            rtb.Text=rtb.Text+text+Environment.NewLine;
            this.rtb.Refresh();
          };
          if(rtb.InvokeRequired)
            rtb.BeginInvoke(append);
          else
            append();
        }
        //Logba:
        log.WriteInfo("InfoDownloaderThread => "+text);
      }
    }
    #endregion
    #region Infodownloader --> A projektszervert figyelő szál.
    #region InfodownloaderThread:Thread
    private Thread InfoDownloaderThread;
    #endregion
    #region InfoDownloader : void --> Folyamatos figyelés szál
    /// <summary>
    /// Figyelés
    /// </summary>
    public void InfoDownloader()
    {
      try
      {
        // Loops until the thread is aborted. A per-cycle error is only logged, and the next cycle
        // runs after the sleep.
        while(true)
        {
          // Logout takes this lock, so it stops the poller only between rounds.
          lock(this)
          {
          try
          {
            WriteLine("Frissítés megkezdése...",5);
            // Each poll uses its own FTP object, so it does not disturb a transfer running on the
            // shared ftp field.
            FTPLib.FTP locftp=new FTPLib.FTP(this.server,this.port,this.user,pass);
            WriteLine("Kapcsolódás a serverhez...",4);
            locftp.Connect();
            WriteLine("Könyvtárváltás...",4);
            locftp.ChangeDir(this.FtpPath);
            WriteLine("Filenevek letöltése...",5);
            ArrayList files=locftp.ListFiles();
            ArrayList NewFiles=(ArrayList)files.Clone();
            WriteLine("Kapcsolat megszüntetése...",4);
            locftp.Disconnect();
            WriteLine("Kicsekkolt filenevek letöltése...",3);
            string RetOFnames=PHPGetCheckedOutFiles();
            WriteLine("RetOFnames = "+RetOFnames,1);
            WriteLine("RetOFnames Módosított = "+RetOFnames.Substring(RetOFnames.IndexOf(this.ok)+6),1);
            // Skips the marker plus one separator character, the same offset Login uses, so only
            // the "name#user|..." list remains.
            string sRetOFnames=RetOFnames.Substring(RetOFnames.IndexOf(this.ok)+7);
            WriteLine("sRetOFnames = "+sRetOFnames,1);
                    
            string[] OFnames=sRetOFnames.Split('|');
            WriteLine("Kicsekkolt fileok száma: "+OFnames.Length,3);
            WriteLine("Keresés a filenevekben...",3);
            int Counter=0;
            foreach(string n in files)
            {
              string s="Checked In";
              string locFName=n.Substring(n.LastIndexOf(" ")+1); //locFName->A filename amibe egy n file időadatai is benne vannak
              foreach(string ns in OFnames)
              {
                string[] onec=ns.Split('#');
                // This reads onec[1] before any match is checked, so an entry without '#',
                // including an empty reply, throws and ends this cycle.
                WriteLine("ns szétválastás eredménye: 0:"+onec[0]+" 1:"+onec[1],1);
                if(locFName==onec[0])
                {
                  s="Checked Out("+onec[1]+")";
                  // Added once: every round finds the file again while it stays checked out.
                  if(LoginedUserName==onec[1] && !this.g.CheckedOutFiles.Contains(onec[0]))
                    this.g.CheckedOutFiles.Add(onec[0]);
                  break;
                }
              }
              NewFiles[Counter]=locFName+"|"+s;
              WriteLine(NewFiles[Counter].ToString(),2);
              Counter ++;
            }
            WriteLine("Öszzehasonlítás...",4);
            WriteLine("Fileok száma: "+this.FileNames.Count,3);
            bool Changed=false;
            // The lists are compared slot by slot only when their counts match. A change in count
            // alone already counts as a change.
            if(NewFiles.Count==this.FileNames.Count)
              for(int i=0;i<this.FileNames.Count;i++)
                if(NewFiles[i]!=null)
                {
                  WriteLine(i+": "+NewFiles[i]+"     ",1);
                  if(this.FileNames[i]!=null)
                  {
                    WriteLine(i+": "+NewFiles[i],1);
                    if(NewFiles[i].ToString()!=this.FileNames[i].ToString())
                    {
                      Changed=true;
                      break;
                    }
                    else
                      WriteLine("Nem módosult",3);
                  }
                  else
                  {
                    Changed=true;
                    break;
                  }
                }
                else
                {
                  Changed =true;
                  break;
                }
            else
              Changed=true;
            if(Changed)
            {
              WriteLine("Módosult!!!",5);
              FileNames=NewFiles;
              // The event is raised on this background thread with no null check. Subscribers that
              // touch controls must marshal to the UI thread.
              this.FilesChangedEvent(NewFiles);
            }
            WriteLine("Új üzenetek letöltése...",3);
            string RetMsgs=PHPGetMessages(true);
            if(RetMsgs.IndexOf(this.ok)!=-1)
            {
              string sRetMsgs=RetMsgs.Substring(RetMsgs.IndexOf(this.ok)+7);
              if(sRetMsgs!="")
                foreach(string m in sRetMsgs.Split('|'))
                  this.NewMessageEvent(m.Substring(0,m.IndexOf('#'))+": "+m.Substring(m.IndexOf('#')+1));
            }
            else
              WriteLine("Hiba: "+RetMsgs,5);
          }
          catch(Exception e)
          {
            WriteLine("Hiba:"+e.Message,5);
          }
          // TimeToWait is in milliseconds, despite what the message text says.
          WriteLine("Következo frisítés: "+this.TimeToWait+" tizedmásodperc múlva.",5);
          }
          Thread.Sleep(this.TimeToWait);
        }
      
      }
      catch(ThreadAbortException)
      {
        // Logout ends the poller with Abort: that is no error to report.
      }
      catch(Exception e)
      {
        WriteLine(e.Message,5);
        MessageBox.Show(e.Message,"Info Downloader Thread auto-aborted");
        // Aborting its own thread raises ThreadAbortException here, which ends the poller for
        // good.
        InfoDownloaderThread.Abort();
      }
    }
    #endregion
    #endregion
    #endregion
  }
  #endregion
}
