/*
 * Runs the login dialog. The constructor restores saved settings, Window_Loaded starts an
 * immediate login when auto-login is on, and Login validates the input and posts the credentials
 * on a BackgroundWorker. On a "success" status it saves the settings, stores the user's profile
 * and role in Application.Current.Properties, hides the window, runs the external updater through
 * UpdateCheck, then closes with IsSuccess set, which LoginImpl reads in its Closed handler. Every
 * UI change from the worker goes through Dispatcher.Invoke. The login button stays disabled while
 * a request is running.
 */
using Common;
using Common.Utils;
using NLog;
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Login.Data;
using Login.Utils;
using System.Collections.Generic;

namespace Login
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// Dependency properties let the remember-password and auto-login checkboxes and the
        /// loading indicator bind to the window, which is its own DataContext.
        /// </summary>
        public static readonly DependencyProperty IsRememberPasswordProperty = DependencyProperty.Register("IsRememberPassword", typeof(bool), typeof(LoginWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty IsAutoLoginProperty = DependencyProperty.Register("IsAutoLogin", typeof(bool), typeof(LoginWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(LoginWindow), new PropertyMetadata(false));
        private Logger Logger { get; } = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Read by LoginImpl after the window closes; it is set true only on the two success paths,
        /// just before Close.
        /// </summary>
        public bool IsSuccess { get; set; } = false;
        public LoginWindow()
        {
            InitializeComponent();
            //加载保存的用户名和密码 
            var loginSetting = SerializeUtils.Get<LoginSettingModel>();
            this.txtAccount.Text = loginSetting.Account;
            IsRememberPassword = loginSetting.IsRememberPassword;
            IsAutoLogin = loginSetting.IsAutoLogin;
            if (IsRememberPassword) {
                this.txtPassword.Password = loginSetting.Password;
            }
            this.DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //如果是自动登录，则直接开始登录
            if (IsAutoLogin) {
                // Passes null for sender and args, since Login uses neither.
                Login(null, null);
            }
        }

        public bool IsRememberPassword
        {
            get { return (bool)GetValue(IsRememberPasswordProperty); }
            set { SetValue(IsRememberPasswordProperty, value); }
        }

        public bool IsAutoLogin
        {
            get { return (bool)GetValue(IsAutoLoginProperty); }
            set { SetValue(IsAutoLoginProperty, value); }
        }


        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        void Login(object sender, RoutedEventArgs e)
        {
            Logger.Debug("开始执行登录");
            // Disabled first so repeated clicks cannot start a second request; every validation
            // return and failure path re-enables it.
            login.IsEnabled = false;
            string account = txtAccount.Text;
            string password = txtPassword.Password;

            if (string.IsNullOrWhiteSpace(account))
            {
                login.IsEnabled = true;
                // The second argument is itself a language key, substituted into the
                // required-field message.
                MessageBox.Show(Data.Language.Get("Lang.Alert.Required","Lang.Account"), Data.Language.Get("Lang.Title.Alert"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                login.IsEnabled = true;
                MessageBox.Show(Data.Language.Get("Lang.Alert.Required", "Lang.PassWord"), Data.Language.Get("Lang.Title.Alert"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // 记录这次输入
            bool isRememberPassword = IsRememberPassword;
            bool isAutoLogin = IsAutoLogin;
            var bgWorker = new BackgroundWorker();
            bgWorker.DoWork += (s, ev) =>
            {
                try
                {
                    var arg = new { account = account, password = password };
                    var body = JsonConvert.SerializeObject(arg);
                    // A fresh DataRequest replaces the shared one on every attempt, taking its
                    // base URL from the application resource "server.url".
                    DataAccess.DataRequest = new DataRequest();
                    DataAccess.DataRequest.URL = Application.Current.FindResource("server.url") as string;
                    Logger.Debug("往后台发送请求");
                    var result = DataAccess.DataRequest.Post<Dictionary<string, object>>("/user/login", body, 300000, true);
                    Logger.Debug("收到响应");
                    if (result.Status == "success")
                    {
                        Logger.Debug("接口返回的数据：" + result.Status);
                        // Reloads the stored settings and overwrites all four fields. When
                        // remembering is off, the password is saved as null, which clears any
                        // previously saved password.
                        var loginSetting = SerializeUtils.Get<LoginSettingModel>();
                        loginSetting.Account = account;
                        loginSetting.Password = isRememberPassword ? password : null;
                        loginSetting.IsRememberPassword = isRememberPassword;
                        loginSetting.IsAutoLogin = isAutoLogin;
                        SerializeUtils.Save<LoginSettingModel>();

                        // The shared request keeps the account and password as Key and Secret for
                        // whatever uses DataAccess.DataRequest next.
                        DataAccess.DataRequest.Key = arg.account;
                        DataAccess.DataRequest.Secret = arg.password;
                        // Profile fields are copied only when Data is non-empty. If a non-empty
                        // Data lacks one of these keys, the dictionary indexer throws and the
                        // catch below reports it.
                        if (result.Data != null && result.Data.Count > 0)
                        {
                            Application.Current.Properties["Account"] = Converter.Convert<string>(result.Data["account"]);
                            Application.Current.Properties["Password"] = arg.password;
                            Application.Current.Properties["Name"] = Converter.Convert<string>(result.Data["name"]);
                            Application.Current.Properties["OrganizationName"] = Converter.Convert<string>(result.Data["organizationName"]);
                            Application.Current.Properties["OrganizationId"] = Converter.Convert<string>(result.Data["organizationId"]);
                            Application.Current.Properties["Phone"] = Converter.Convert<string>(result.Data["phone"]);
                            Application.Current.Properties["Email"] = Converter.Convert<string>(result.Data["email"]);
                            Application.Current.Properties["Permission"] = Converter.Convert<string>(result.Data["permission"]);
                            // An empty permission aborts the login: the message is shown, the
                            // button is re-enabled and the window stays open with IsSuccess false.
                            if (string.IsNullOrEmpty(Application.Current.Properties["Permission"].ToString()))
                            {
                                MessageBox.Show(Data.Language.Get("Lang.SettingPermissionOrRole"));
                                this.Dispatcher.Invoke(() => login.IsEnabled = true);
                                return;
                            }

                            // Single quotes in the name are doubled before it is placed in the
                            // literal. The outer joins and the grouping give one row per user with
                            // that user's role names concatenated, so a user without roles still
                            // yields a row.
                            var roleSql = String.Format(@"select u.id, wmsys.wm_concat(r.name) role_name
                                                      from t_user u, t_user_role ur, t_role r
                                                     where u.id = ur.user_id(+)
                                                       and ur.role_id = r.id(+)
                                                       and u.name = '{0}'
                                                     group by u.id", Convert.ToString(Application.Current.Properties["Name"]).Replace("'", "''"));
                            var roleDic = DataAccess.DataRequest.QueryDictionary(roleSql, true);
                            // Role stays unset when the query returns nothing.
                            if (roleDic != null)
                            {
                                Application.Current.Properties["Role"] = Converter.Convert<string>(roleDic["ROLE_NAME"]);
                            }
                        }

                        // The window is hidden before the update check, so the updater runs with
                        // the login form out of view.
                        this.Dispatcher.Invoke(() =>
                        {
                            Visibility = Visibility.Hidden;
                        });

                        // Both outcomes set IsSuccess and close, so an update error, already shown
                        // by UpdateCheck, does not block the login.
                        if (!UpdateCheck()) {
                            this.Dispatcher.Invoke(() =>
                            {
                                IsSuccess = true;
                                this.Close();
                            });
                            return;
                        }

                        this.Dispatcher.Invoke(() =>
                        {
                            IsSuccess = true;
                            this.Close();
                        });
                    }
                    else
                    {
                        // Any status other than "success" shows the failure message and leaves the
                        // window open for another attempt.
                        this.Dispatcher.Invoke(() =>
                        {
                            login.IsEnabled = true;
                            MessageBox.Show(Data.Language.Get("Lang.LoginFaild"), Data.Language.Get("Lang.LoginFaild.Hint"), MessageBoxButton.OK, MessageBoxImage.Error);
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the request, the settings save or the role query end up
                    // here; the message is shown and the button re-enabled.
                    Logger.Debug("报异常：" + ex.Message);
                    this.Dispatcher.Invoke(() =>
                    {
                        login.IsEnabled = true;
                        MessageBox.Show(ex.Message);
                    });
                }
            };
            // RunWorkerCompleted fires after every DoWork path, including the early permission
            // return, so IsLoading is always cleared here.
            bgWorker.RunWorkerCompleted += (s, ev) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    IsLoading = false;
                });
            };
            bgWorker.RunWorkerAsync();
            // RunWorkerAsync returns immediately, so the loading flag is raised while the worker
            // is already running.
            IsLoading = true;
        }

        /// <summary>
        /// 每次检查更新模块都下载一次模块，如果模块修改了，则替换原理的模块
        /// </summary>
        private void CheckUpdateExe() 
        {
            try
            {
                // Downloads the updater into TemporaryFiles, copies it over the local Updater.exe
                // only when their MD5 hashes differ, then deletes the temporary folder.
                string serverPath = ConfigurationManager.AppSettings["Update.Server"] + "/" + "Updater.exe";
                string localUpdaterPath = AppDomain.CurrentDomain.BaseDirectory + "TemporaryFiles/Updater.exe";
                string localPath = AppDomain.CurrentDomain.BaseDirectory + "Updater.exe";
                Directory.CreateDirectory(Path.GetDirectoryName(localUpdaterPath));
                WebClient webClient = new WebClient();
                webClient.DownloadFile(serverPath, localUpdaterPath);
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                // If the local Updater.exe does not exist yet, MD5 throws, and the catch shows
                // that error instead of copying the file.
                if (MD5(localPath) != MD5(localUpdaterPath)) {
                    File.Copy(localUpdaterPath, localPath, true);
                }
                DirectoryInfo info = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "TemporaryFiles");
                info.Delete(true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Hashes the file and formats each byte as two hex digits before uppercasing the result.
        /// For example, the bytes 0x0A and 0xFF give "0AFF". Any failure is rethrown with the
        /// message prefixed.
        /// </summary>
        private static string MD5(string fileName)
        {
            try
            {
                FileStream file = new FileInfo(fileName).OpenRead();
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] md5Bytes = md5.ComputeHash(file);
                file.Close();
                StringBuilder sb = new StringBuilder(32);
                for (int i = 0; i < md5Bytes.Length; i++)
                {
                    sb.Append(md5Bytes[i].ToString("x2"));
                }
                return sb.ToString().ToUpper();
            }
            catch (Exception ex)
            {
                throw new Exception("Get md5 fail,error:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns true without launching anything when Update.Check is false. Otherwise it starts
        /// Updater.exe from the base directory, blocks until the updater exits, and returns false
        /// only if starting or waiting throws.
        /// </summary>
        private bool UpdateCheck() 
        {
            bool flag;
            try 
            {
                Logger.Debug("开始更新");
                bool updateCheck = Converter.Convert<bool>(ConfigurationManager.AppSettings["Update.Check"]);
                if (!updateCheck)
                {
                    return true;
                }
                string DirectoryPath = AppDomain.CurrentDomain.BaseDirectory;
                string Server = ConfigurationManager.AppSettings["Update.Server"];
                // Each value is Base64-encoded, and Base64 output contains no spaces, so a path
                // such as one containing "a b" stays a single space-separated argument.
                string argument = $"{ToBase64String(Server)} {ToBase64String(DirectoryPath)} {ToBase64String(DirectoryPath + "Starter.exe")}";
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = DirectoryPath + "Updater.exe";
                info.Arguments = argument;
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                Logger.Debug("启动Update.exe：");
                using (Process Update = Process.Start(info))
                {
                    Update.OutputDataReceived += (s1, e1) =>
                    {
                        // A line of exactly "Update" on the updater's output kills the first
                        // running process named Starter.
                        if (e1 != null && e1.Data != null && e1.Data.Equals("Update")) {
                            Process[] processList = Process.GetProcessesByName("Starter");
                            if (processList.Length > 0)
                            {
                                processList[0].Kill();
                            }
                        }
                    };
                    // Asynchronous reading has to begin before WaitForExit so that output lines
                    // reach the handler while the updater runs.
                    Update.BeginOutputReadLine();
                    Update.WaitForExit();
                }
                flag = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Puts the account, password, organization name and scale setting name into a Hashtable
        /// and binary-serializes it to DataFile.dat in the current directory, overwriting any
        /// existing file.
        /// </summary>
        private static void SaveDataToEUB(string account, string password, string organizationName)
        {
            // 保存扫描秤设置
            var scanWeightSetting = SerializeUtils.Get<ScanWeightSettingModel>();

            var data = new Hashtable();
            data.Add("account", account);
            data.Add("password", password);
            data.Add("organizationName", organizationName);
            data.Add("ScanWeightSetting", scanWeightSetting.Name);
            FileStream fstream = new FileStream("DataFile.dat", FileMode.Create);
            //创建一个格式化器
            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                //data是Hashtable里面存放有我们一会要序列化到需要保存数据
                //这个函数就可以实现序列化功能   
                bf.Serialize(fstream, data);
            }
            catch (System.Runtime.Serialization.SerializationException err)
            {
                Console.WriteLine("Failed to serialize. Reason: " + err.Message);
                // Rethrows after writing to the console; the finally block still closes the
                // stream.
                throw;
            }
            finally { fstream.Close(); }
        }

        private string ToBase64String(string value)
        {
            // Null and empty input both return an empty string without encoding.
            if (value == null || value == "")
            {
                return "";
            }
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
            return Convert.ToBase64String(bytes);
        }
    }
}
